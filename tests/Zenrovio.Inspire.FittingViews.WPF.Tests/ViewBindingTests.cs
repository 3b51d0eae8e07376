/*
 * Checks the fitting views' XAML without running WPF, through one chain of XamlViewChecks calls.
 * Each Pair takes a view path relative to the project and the full name of its view model type.
 * Lookup takes a view path and the resource keys that must be in it. Binds takes a view path and
 * the member names it must bind. Problems collects every failure as a string, and the test passes
 * only when that list is empty.
 */
using Xunit;
using Zenrovio.Tests.Common;

namespace Zenrovio.Inspire.FittingViews.WPF.Tests
{
    /// <summary>
    /// The fitting views, read as data: each binding names a member of the view model that the code pairs the view
    /// with, each command of those view models is bound or executed, and each element that code looks up is there.
    /// </summary>
    public class ViewBindingTests
    {
        /// <summary>
        /// To add a view, add a Pair with its path and view model. Renaming a key or binding in the
        /// XAML makes the matching Lookup or Binds entry fail until it is updated.
        /// </summary>
        [Fact]
        public void FittingViewsBindWhatTheirViewModelsOffer()
        {
            // Several views share one view model, such as the seven graphs on
            // FittingGraphViewModel. Some are paired with types from
            // Zenrovio.Inspire.Controls.General.WPF or with interfaces such as
            // IOptionAdjustmentViewModel, so each name must be the full type name. The Binds calls
            // list members for views that have no Pair, or that need more than the pairing checks.
            var problems = new XamlViewChecks("Zenrovio.Inspire.FittingViews.WPF", "Zenrovio.Inspire.FittingViews.WPF")
                .PairByName()
                // FittingGraphs, Reports, UserControls, Graphing, UpperGraphs, FineTuning, Indicators, Common, CustomPrintDialog, Memories, FittingSummary, Features
                .Pair("src/FittingGraphs/AudiometerFittingGraph.xaml", "Zenrovio.Inspire.FittingViews.WPF.FittingGraphs.FittingGraphViewModel")
                .Pair("src/FittingGraphs/FrequencyTranslationFittingGraph.xaml", "Zenrovio.Inspire.FittingViews.WPF.FittingGraphs.FittingGraphViewModel")
                .Pair("src/FittingGraphs/VerifyComfortFittingGraph.xaml", "Zenrovio.Inspire.FittingViews.WPF.FittingGraphs.FittingGraphViewModel")
                .Pair("src/FittingGraphs/TinnitusFittingGraph.xaml", "Zenrovio.Inspire.FittingViews.WPF.FittingGraphs.FittingGraphViewModel")
                .Pair("src/FittingGraphs/FittingReportGraph.xaml", "Zenrovio.Inspire.FittingViews.WPF.FittingGraphs.FittingGraphViewModel")
                .Pair("src/FittingGraphs/Legend.xaml", "Zenrovio.Inspire.FittingViews.WPF.FittingGraphs.FittingGraphViewModel")
                .Pair("src/FittingGraphs/RealTimeElements.xaml", "Zenrovio.Inspire.FittingViews.WPF.FittingGraphs.FittingGraphViewModel")
                .Pair("src/FittingGraphs/ResponseCurves.xaml", "Zenrovio.Inspire.FittingViews.WPF.FittingGraphs.ResponseCurveViewModel")
                .Pair("src/FittingGraphs/MaxOutputCurve.xaml", "Zenrovio.Inspire.FittingViews.WPF.FittingGraphs.ResponseCurveViewModel")
                .Pair("src/FittingGraphs/TargetCurves.xaml", "Zenrovio.Inspire.FittingViews.WPF.FittingGraphs.TargetCurveViewModel")
                .Pair("src/FittingGraphs/AudiogramElements.xaml", "Zenrovio.Inspire.FittingViews.WPF.FittingGraphs.AudiogramCurveViewModel")
                .Pair("src/FittingGraphs/MultiCurves.xaml", "Zenrovio.Inspire.FittingViews.WPF.FittingGraphs.MulticurveViewModel")
                .Pair("src/FittingGraphs/VerifyComfortCurves.xaml", "Zenrovio.Inspire.FittingViews.WPF.FittingGraphs.VerifyComfortViewModel")
                .Pair("src/FittingGraphs/FrequencyTranslationSourceRegion.xaml", "Zenrovio.Inspire.FittingViews.WPF.FittingGraphs.FrequencyTranslationCurveViewModel")
                .Pair("src/FittingGraphs/FrequencyTranslationTargetRegion.xaml", "Zenrovio.Inspire.FittingViews.WPF.FittingGraphs.FrequencyTranslationCurveViewModel")
                .Pair("src/FittingGraphs/AutomatedTestingControls.xaml", "Zenrovio.Inspire.FittingViews.WPF.FittingGraphs.AutomatedTestingViewModel")
                .Pair("src/FittingGraphs/SpatialHearingIndicator.xaml", "Zenrovio.Inspire.FittingViews.WPF.FittingGraphs.ViewModels.SpatialHearingEnabledViewModel")
                .Pair("src/FittingGraphs/VerificationReportGraph.xaml", "Zenrovio.Inspire.FittingViews.WPF.FittingGraphs.FittingGraphViewModel")
                .Pair("src/Reports/DeviceGuide/DeviceGuideSecondPage.xaml", "Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide.DeviceGuideMainPageViewModel")
                .Pair("src/Reports/DeviceGuide/MemorySectionControl.xaml", "Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide.DeviceGuideMainPageViewModel")
                .Pair("src/Reports/DeviceGuide/LevelSectionControl.xaml", "Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide.DeviceGuideMainPageViewModel")
                .Pair("src/Reports/DeviceGuide/DeviceGuideSurfLinkMobileIncomingCallPage.xaml", "Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide.DeviceGuideSurfLinkMobilePageViewModel")
                .Pair("src/Reports/DeviceGuide/DeviceGuideDeviceInformationView.xaml", "Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide.DeviceGuidePageViewModel")
                .Pair("src/Reports/FittingReport/ChannelSpecificValuesView.xaml", "Zenrovio.Inspire.FittingViews.WPF.Reports.FittingReport.FittingReportViewModel")
                .Pair("src/Reports/VerificationReport/VerificationReportCaptures.xaml", "Zenrovio.Inspire.FittingViews.WPF.RealTime.IReportCapturesViewModel")
                .Pair("src/UserControls/Accordion/UserControlsHeader.xaml", "Zenrovio.Inspire.FittingViews.WPF.UserControls.Accordion.UserControlsAccordionSectionViewModel")
                .Pair("src/UserControls/Accordion/UserControlsAccordionContent.xaml", "Zenrovio.Inspire.FittingViews.WPF.UserControls.Accordion.UserControlsAccordionSectionViewModel")
                .Pair("src/UserControls/Accordion/ConfigurationSection/InformationPopup.xaml", "Zenrovio.Inspire.FittingViews.WPF.UserControls.Accordion.ConfigurationSection.ConfigurationPanelViewModel")
                .Pair("src/UserControls/Accordion/ConfigurationSection/SelectUserControlOverlay.xaml", "Zenrovio.Inspire.FittingViews.WPF.UserControls.Accordion.ConfigurationSection.GestureViewModel")
                .Pair("src/UserControls/Accordion/ConfigurationSection/Legacy/UserControlSettingsView.xaml", "Zenrovio.Inspire.FittingViews.WPF.UserControls.Accordion.ConfigurationSection.Legacy.UserControlConfigurationViewModel")
                .Pair("src/UserControls/Accordion/ConfigurationSection/Legacy/UserControlSummaryView.xaml", "Zenrovio.Inspire.FittingViews.WPF.UserControls.Accordion.ConfigurationSection.Legacy.UserControlConfigurationViewModel")
                .Pair("src/UserControls/AdditionalConfigurationSection/AdditionalConfigurationPanel.xaml", "Zenrovio.Inspire.FittingViews.WPF.UserControls.Accordion.AdditionalConfigurationSection.AdditionalConfigurationViewModel")
                .Pair("src/UserControls/AdditionalConfigurationSection/SelfLearningPanel.xaml", "Zenrovio.Inspire.FittingViews.WPF.SelfLearning.SelfLearningViewModel")
                .Pair("src/UserControls/TinnitusSection/TinnitusRangeAndStepSizePanel.xaml", "Zenrovio.Inspire.FittingViews.WPF.Tinnitus.LevelControl.TinnitusLevelViewModel")
                .Pair("src/UserControls/VolumeControlSection/VCRangeAndStepSizePanel.xaml", "Zenrovio.Inspire.FittingViews.WPF.FineTuning.VolumeControlViewModel")
                .Pair("src/Indicators/GlobalIndicatorView.xaml", "Zenrovio.Inspire.FittingViews.WPF.Indicators.GlobalIndicatorContainerViewModel")
                // shows each composite indicator but the CROS and volume ones; the fall management one adds the phone choice
                .Pair("src/Indicators/CompositeIndicatorView.xaml", "Zenrovio.Inspire.FittingViews.WPF.Indicators.FallManagementIndicatorViewModel")
                .Pair("src/Memories/MemoriesAccordionHeader.xaml", "Zenrovio.Inspire.FittingViews.WPF.Memories.MemoriesAccordionSectionViewModel")
                .Pair("src/Memories/MemoriesAccordionContent.xaml", "Zenrovio.Inspire.FittingViews.WPF.Memories.MemoriesAccordionSectionViewModel")
                .Pair("src/Features/GainAdaptionPopup.xaml", "Zenrovio.Inspire.FittingViews.WPF.Features.FeaturesViewModel")
                .Pair("src/Features/FeaturesPersonalizationPopup.xaml", "Zenrovio.Inspire.FittingViews.WPF.Features.FeaturesViewModel")
                .Pair("src/Features/FeaturesRolloffPopup.xaml", "Zenrovio.Inspire.Controls.General.WPF.BinauralOptionAdjustmentCompositeViewModel")
                .Pair("src/FittingSummary/MulticurveView.xaml", "Zenrovio.Inspire.FittingViews.WPF.FittingSummary.MulticurveViewModel")
                // the other folders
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
                .Lookup("src/FittingGraphs/RealTimeElements.xaml", "visibleIfTrueConverter")
                .Lookup("src/CustomPrintDialog/PrintView.xaml", "checkboxReportOptionTemplate", "checkboxReportOptionPlusSeparatorTemplate",
                    "comboboxReportOptionTemplate", "comboboxReportOptionPlusSeparatorTemplate")
                // the feedback canceller's graph, and the indicators that IndicatorsView shows beside the composite one
                .Binds("src/FittingGraphs/MaxStableGainGraph.xaml", "PeakAddedStableGain", "MaxStableGainBars", "Watermarks")
                .Binds("src/Indicators/QuebecCROSIndicatorView.xaml", "ResetCommand", "ResetToneCommand", "ResetSpeechCommand", "InformationCommand")
                .Binds("src/Indicators/EnablePlusVolumeIndicatorView.xaml", "ResetCommand", "ResetToneCommand", "ResetSpeechCommand")
                .Binds("src/FittingScreenView.xaml", "ReturnToSelectProductsCommand")
                .Problems();
            // The count is tested and the problems are joined one per line, so a failing run shows
            // every problem at once instead of only the first.
            Assert.True(problems.Count == 0, string.Join("\n", problems));
        }
    }
}
