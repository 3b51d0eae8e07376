/*
 * Gathers the commands that move between application screens, plus a pair of calls to block and
 * unblock navigation. Almost every command is a read-only property, so callers bind to or invoke
 * the same instance each time. Two members are different: the AFI command comes from a factory
 * method, and the self-check command has a richer type.
 */
using System.Windows.Input;

namespace Zenrovio.Inspire.Controls.General.WPF
{
    public interface INavigationCommands
    {
        /// <summary>
        /// This is a method rather than a property, so each call may return a separate command
        /// instead of one shared instance.
        /// </summary>
        ICommand CreateNavigateToAFICommand();
        /// <summary>
        /// This is the only member typed INavigationCommand, so callers can set DisabledExternally
        /// on it; all the others are plain ICommand.
        /// </summary>
        INavigationCommand NavigateToSelfCheck { get; }
        ICommand NavigateToExpertAssistant { get; }
        ICommand NavigateToPrint { get; }
        ICommand NavigateToDeviceAccessSettings { get; }
        ICommand NavigateToCloudProgramming { get; }
        ICommand NavigateToRemoteProgramming { get; } 
        ICommand NavigateToFallManagement { get; }
        ICommand NavigateToMemories { get; }
        ICommand NavigateToIndicators { get; }
        ICommand NavigateToQuickFit { get; }
        ICommand NavigateToFineTuning { get; }
        ICommand NavigateToFineTuningTables { get; }
        ICommand NavigateToFineTuningHeader { get; }
        ICommand NavigateToFrequencyTranslation { get; }
        ICommand NavigateToTinnitus { get; }
        ICommand NavigateToNoiseControl { get; }
        ICommand NavigateToWirelessConfigurationAccessories { get; }
        ICommand NavigateToUserControlSettings { get; }
        ICommand NavigateToUserControls { get; }
        ICommand NavigateToRealEarMeasurement { get; }
        ICommand NavigateToSubjectiveSpace { get; }
        ICommand NavigateToReceiverChange { get; }
        ICommand NavigateToFirmwareUpgrade { get; }
        ICommand NavigateToAcousticOptions { get; }
        ICommand NavigateToDAISettings { get; }
        ICommand NavigateToExperienceManager { get; }
        ICommand NavigateToSelfLearning { get; }
        ICommand NavigateToUserControlsSelfLearning { get; }
        ICommand NavigateToUserControlsVCRangeAndStepSize { get; }
        ICommand NavigateToUserControlsTinnitusOutputRangeAndStepSize { get; }
        ICommand NavigateToHearingAidLockCode { get; }
        ICommand NavigateToTinnitusSubjectiveSpace { get; }
        ICommand NavigateToFittingSummary { get; }
        ICommand NavigateToFittingSummaryComments { get; }
        ICommand NavigateToSoundEnhancementDetails { get; }
        ICommand NavigateToAcousticAnalyzerComfortDetails { get; }
        ICommand NavigateToAcousticAnalyzerMusicDetails { get; }
        ICommand NavigateToAcousticAnalyzerDirectionalityDetails { get; }
        ICommand NavigateToCros { get; }
        ICommand NavigateToIntegratedSpeechMapping { get; }
        ICommand NavigateToParisBluetoothRemotePairingInstructions { get; }
        ICommand NavigateToParisBluetoothStreamingAccessoryPairingInstructions { get; }
        ICommand NavigateToNuanceTableMicPairingInstructions { get; }
        ICommand NavigateToPatientToolsSelfCheck { get; }
        ICommand NavigateToTinnitusFittingWizard { get; }
        ICommand NavigateToMidFrequencyManagementSettings { get; }

        /// <summary>
        /// The contract does not say whether repeated blocks nest or are counted, so pair each
        /// BlockNavigation with one UnblockNavigation.
        /// </summary>
        void BlockNavigation();
        void UnblockNavigation();
    }

}
