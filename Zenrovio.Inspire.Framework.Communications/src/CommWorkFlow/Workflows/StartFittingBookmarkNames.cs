/*
 * Holds the bookmark-name strings for the start-fitting flow as public const fields. Each value
 * repeats its own identifier except CheckIfAidIsInTestModeBookmark. Because const values are
 * compiled into every referencing assembly, changing one means rebuilding those callers too.
 */
namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows
{
	public static class StartFittingBookmarkNames
	{
		public const string GetSidesThatHaveRechargableBatteriesInstalledBookmark = "GetSidesThatHaveRechargableBatteriesInstalledBookmark";
		public const string PromptForCurrentPatientIfNecessaryBookmark = "PromptForCurrentPatientIfNecessaryBookmark";
		/// <summary>
		/// The value keeps this identifier's spelling, so text searches must use Updgrade here but
		/// Upgrade for the Update constant below.
		/// </summary>
		public const string DisplayCannotPerformUpdgradeBookmark = "DisplayCannotPerformUpdgradeBookmark";
		public const string UpdateCannotPerformUpgradeBookmark = "UpdateCannotPerformUpgradeBookmark";
		public const string DisplayFirmwareUpgradeRequiredBookmark = "DisplayFirmwareUpgradeRequiredBookmark";

		public const string UpdateFirmwareUpgradeRequiredBookmark = "UpdateFirmwareUpgradeRequiredBookmark";
		public const string PromptToExitSessionBookmark = "PromptToExitSessionBookmark";
		public const string CanStartFittingBookmark = "CanStartFittingBookmark";
		public const string CheckForWirelessPairingConflictsBookmark = "CheckForWirelessPairingConflictsBookmark";
		public const string CheckForPediatricConflictsBookmark = "CheckForPediatricConflictsBookmark";
		public const string CreateFittingConditionBookmark = "CreateFittingConditionBookmark";
		public const string SetWirelessPropertiesBookmark = "SetWirelessPropertiesBookmark";
		/// <summary>
		/// Plural Conflicts here, while ICheckForAudiogramConflictNotifier uses the singular.
		/// </summary>
		public const string CheckForAudiogramConflictsBookmark = "CheckForAudiogramConflictsBookmark";
		public const string CheckForInvalidAudiogramBookmark = "CheckForInvalidAudiogramBookmark";
		public const string CreateControllersBookmark = "CreateControllersBookmark";
		public const string CheckForReceiverChangeBookmark = "CheckForReceiverChangeBookmark";
		public const string CheckForInitialExperienceManagerBookmark = "CheckForInitialExperienceManagerBookmark";
		/// <summary>
		/// Adds Wireless to the name used by ICheckForResolveDifferencesNotifier.
		/// </summary>
		public const string CheckForResolveWirelessDifferencesBookmark = "CheckForResolveWirelessDifferencesBookmark";
		public const string CheckForUserControlDialogBookmark = "CheckForUserControlDialogBookmark";
		public const string CheckForAutoPathBookmark = "CheckForAutoPathBookmark";
		/// <summary>
		/// Plural Conflicts, against the singular in ICheckForWirelessSettingsConflictNotifier.
		/// </summary>
		public const string CheckForWirelessSettingsConflictsBookmark = "CheckForWirelessSettingsConflictsBookmark";
		public const string CheckForCROSRestartFittingBookmark = "CheckForCROSRestartFittingBookmark";

		public const string CheckForCROSSynchronizationBookmark = "CheckForCROSSynchronizationBookmark";
		public const string UpdateFittingModelAndControllerBookmark = "UpdateFittingModelAndControllerBookmark";
		public const string NavigateToStartingViewBookmark = "NavigateToStartingViewBookmark";
		public const string GetConnectedSideBookmark = "GetConnectedSideBookmark";
		public const string GetSideInFittingBookmark = "GetSideInFittingBookmark";
		public const string NavigateToNullViewBookmark = "NavigateToNullViewBookmark";
		public const string NavigateToViewBookmark = "NavigateToViewBookmark";
		public const string ReceiverUpdateExitSessionBookmark = "ReceiverUpdateExitSessionBookmark";
		public const string ShowCompatibleAndSwapFittableSessionsBookmark = "ShowCompatibleAndSwapFittableSessionsBookmark";
		/// <summary>
		/// Follows the event name SyncE2EDuringPairingEvent in ISyncE2ENotifier rather than its
		/// SyncE2E method.
		/// </summary>
		public const string SyncE2EDuringPairingBookmark = "SyncE2EDuringPairingBookmark";
		public const string NavigateToFittingFromNonFittingScreenBookmark = "NavigateToFittingFromNonFittingScreenBookmark";
		public const string SetToShipSettingsBookmark = "SetToShipSettingsBookmark";
		/// <summary>
		/// The only value that differs from its identifier: it drops Aid and so matches the
		/// ICheckIfIsInTestModeNotifier naming instead.
		/// </summary>
		public const string CheckIfAidIsInTestModeBookmark = "CheckIfIsInTestModeBookmark";
		public const string TerminateFittingBookmark = "TerminateFittingBookmark";
		public const string RefreshExitTestModeBookmark = "RefreshExitTestModeBookmark";
		public const string StopWirelessInstrumentConnectionBookmark = "StopWirelessInstrumentConnectionBookmark";
		public const string CheckBrandingSoftwareCodeBookmark = "CheckBrandingSoftwareCodeBookmark";
		public const string CheckHearingAidLockCodeBookmark = "CheckHearingAidLockCodeBookmark";
		public const string ClearHearingAidLockCodeBookmark = "ClearHearingAidLockCodeBookmark";
		/// <summary>
		/// Plural Conflicts, against the singular in ICheckForFittingFormulaConflictNotifier.
		/// </summary>
		public const string CheckForFittingFormulaConflictsBookmark = "CheckForFittingFormulaConflictsBookmark";
		public const string CheckForVoiceIndicatorUpdateBookmark = "CheckForVoiceIndicatorUpdateBookmark";

	}
}
