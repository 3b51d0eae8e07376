namespace Zenrovio.Inspire.FittingViews.WPF
{
	using System;
	using System.Collections.Generic;
	using Zenrovio.Inspire.FittingViews.WPF.AcousticOptions;
	using Zenrovio.Inspire.Framework.FittingLogicCore;
	using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;
	using System.CodeDom.Compiler;
	using System.Runtime.CompilerServices;
	using Zenrovio.Hia.Audiology;
	using Zenrovio.Hia.Audiology.Instrument;
	using Zenrovio.Hia.Audiology.Communications;
	using System.ComponentModel;
	using System.Windows;
	using System.Drawing;
	using Zenrovio.Shared.Controls.WPF;
	using Zenrovio.Inspire.FittingViews.WPF.RealTime;
	using Zenrovio.Hia.Audiology.Definition;
	using Zenrovio.Inspire.Controls.General.WPF;
	using System.Linq;
	using static Zenrovio.Inspire.Framework.FittingLogicCore.FittingDataManager;

	// Summary:
	//     Identifies a location on the fitting screen.
	public enum FittingScreenLocation
	{
		/// <summary>
		/// The numeric values may be stored or compared by callers, so keep them fixed.
		/// </summary>
		Top = 0,
		Middle = 1,
		Bottom = 2
	}

	// Summary:
	//     Supplies generic acoustic options semantics.
	public interface IAcousticOptionsService
	{
		// Summary:
		//     We need to update our environments when the acoustic options change.
		void ListenForAcousticPlumbingChange(Side side);
		/// <summary>
		/// Overload that also receives the acoustic options view model so the listener can work
		/// with it when the plumbing changes.
		/// </summary>
		void ListenForAcousticPlumbingChange(Side side, AcousticOptionsViewModel vm);

		// Summary:
		//     Gets a value indicating whether the screen supports acoustic options.
		bool ScreenSupportsAcousticOptions { get; }
	}

	// Summary:
	//     Supplies Real Ear feature support.
	public interface IAdvancedRealEarServicesProvider
	{
		// Summary:
		//     Gets the Real Ear Measurement Manager.
		AdvancedRealEarMeasurementManager AdvancedRealEarMeasurementManager { get; }

		// Summary:
		//     Gets the command executor.
		IFeatureCommandExecutor AdvancedRealEarCommandExecutor { get; }
	}

	// Summary:
	//     Supplies member information for an alert board.
	public interface IAlertPostMemoryCopy
	{
		/// <summary>
		/// Raised after a memory copy from right to left, and from left to right, so alert boards
		/// can re-check both ears.
		/// </summary>
		event EventHandler PostCopyRtoL;
		event EventHandler PostCopyLtoR;
	}

	// Summary:
	//     Provides the concept of an audiogram.
	public interface IAudiogramProvider
	{
		/// <summary>
		/// Current audiogram; listeners re-read it when AudiogramChanged fires.
		/// </summary>
		Audiogram Audiogram { get; }

		// Summary:
		//     Fired to indicate the audiogram changed.
		event EventHandler AudiogramChanged;
	}

	// Summary:
	//     Defines the abilities of a BestFit Controller.
	public interface IBestFitProvider
	{
		// Summary:
		//     Executes the best fit process
		void DoBestFit(BestFitMode mode);

		// Summary:
		//     Executes the best fit process
		void DoBestFit(Side side, BestFitMode mode);

		// Summary:
		//     Returns a true/false value indicating whether or not the active view
		//     supports the best fit feature and whether or not it is on.
		bool ActiveViewSupportsBestFitFeature();
	}

	// Summary:
	//     Supplies support for determining whether a binaural configuration is
	//     considered incompatible.
	public interface IBinauralCompatibilityProvider
	{
		// Summary:
		//     Gets a value indicating whether the current configuration is considered
		//     binaurally incompatible.
		bool IsBinaurallyIncompatible { get; }
	}

	// Summary:
	//     Supplies binaural fitting data manager services for adjustments.
	public interface IBinauralFittingDataProvider : IBinauralTransactionManager
	{
		// Summary:
		//     This method acts as the front end for any auto center strategy. It
		//     uses the current MDA and Audiology settings to determine the best
		//     curves to return to the app to display.
		//
		// Parameters:
		//   T:
		//     Type of curves to retrieve. This will be used to determine which
		//     autocenter strategy to use.
		IAutoCenterResult CalculateAutoCenterStrategy<T>()
			where T : IModelCurves;

		// Summary:
		//     This method acts as the front end for any auto center strategy. It
		//     uses the current MDA and Audiology settings to determine the best
		//     curves to return to the app to display.
		//
		// Returns:
		//     T represents the type of curves to retrieve. This will be used to
		//     determine which autocenter strategy to use. A new T.
		IAutoCenterResult CalculateAutoCenterStrategy<T>(bool softVisible, bool averageVisible, bool loudVisible, bool maxOutputVisible)
			where T : IModelCurves;
		/// <summary>
		/// Raised when the binaural fitting data changes, so views can recalculate auto-center
		/// curves.
		/// </summary>
		event EventHandler<BinauralFittingDataChangedEventArgs> BinauralFittingDataChanged;
	}

	// Summary:
	//     Supplies binaural transaction manager semantics for adjustments.
	public interface IBinauralTransactionManager
	{
		/// <summary>
		/// The returned IDisposable marks the span of the transaction, so disposing it ends the
		/// transaction. This overload takes a text factory so the undo text is supplied by a
		/// delegate rather than fixed when the transaction is created.
		/// </summary>
		IDisposable CreateBinauralFittingDataTransaction(Func<string> undoText);

		// Summary:
		//     Creates a new undo/redo transaction that spans both left and right
		//     instruments.
		IDisposable CreateBinauralFittingDataTransaction(string undoText);
	}

	// Summary:
	//     Supplies member information for an alert board.
	public interface IConfirmResetDataLogServices
	{
		/// <summary>
		/// Takes the side asked for and the side allowed, and returns the Side to clear; callers
		/// should act on the returned value, not on the side they asked for.
		/// </summary>
		Side ConfirmResetDataLog(Side sideRequestedToClear, Side sideAllowedToClear, bool isHealthable);
	}

	// Summary:
	//     Supplies member information for an alert board.
	public interface ICopyHelper
	{
		// Summary:
		//     Contains the logic of how the copy button copies information to the
		//     destination side.
		void DoSmartCopyFitting(IAudiologyInstrument sourceInstrument, IAudiologyInstrument destinationInstrument, Side side);
	}

	// Summary:
	//     Represents a service which provides a coupler which it can change.
	public interface ICouplerChanged
	{
		/// <summary>
		/// Current coupler; read it again after CouplerChanged.
		/// </summary>
		Coupler Coupler { get; }
		event EventHandler CouplerChanged;
	}

	// Summary:
	//     Supplies current memory provider semantics.
	public interface ICurrentMemoryIndexProvider
	{
		/// <summary>
		/// Setting the property directly bypasses the mediation that
		/// SetCurrentMemoryIndexWithMediation applies.
		/// </summary>
		int CurrentMemoryIndex { get; set; }
		void SetCurrentMemoryIndexWithMediation(int memoryIndex);
		event EventHandler CurrentMemoryIndexChanged;
		/// <summary>
		/// Flags use of this provider for reports instead of live fitting.
		/// </summary>
		bool IsForReports { get; set; }
	}

	// Summary:
	//     Supplies display service semantics for a window.
	public interface IDisplayServices
	{
		/// <summary>
		/// Reports a rejected adjustment position change to the user.
		/// </summary>
		void DisplayAdjustmentPositionChangeError(AdjustmentErrorDefinition adjustmentErrorDefinition);
		void DisplayInfo(string title, string text);
	}

	// Summary:
	//     Supplies E2E behavior semantics.
	public interface IE2EBehavior
	{
		/// <summary>
		/// Tells adjustments whether to keep the two ears in sync, for E2E settings and for reserve
		/// gain.
		/// </summary>
		bool IsKeepingE2EInSync { get; }
		bool IsKeepingReserveGainInSync { get; }
	}

	// Summary:
	//     Supplies editing of the hearing aid lock code key.
	public interface IEditHALockCodeKey
	{
		/// <summary>
		/// Opens editing of the hearing aid lock code key.
		/// </summary>
		void EditHALockCodeKey();
	}

	// Summary:
	//     Supplies feed back cancellation support for AFC.
	public interface IFeedbackCancellationServicesProvider
	{
		// Summary:
		//     Gets the command executor.
		IFeatureCommandExecutor FeedbackCancellationCommandExecutor { get; }

		// Summary:
		//     Gets the feature name.
		string FeatureName { get; }
	}

	// Summary:
	//     Supplies firmware upgrade feature support.
	public interface IFirmwareUpgradeProvider
	{
		// Summary:
		//     Gets the firmware download command executor.
		IFeatureCommandExecutor FirmwareDownloader { get; }

		// Summary:
		//     Gets the product download command executor.
		IFeatureCommandExecutor ProductDownloader { get; }

		// Summary:
		//     Gets the tier update command executor.
		IFeatureCommandExecutor TierDownloader { get; }

		// Summary:
		//     Begins the firmware update.
		void BeginFirmwareUpdate(Side side);

		// Summary:
		//     Begins the product upgrade (architecture upgrade).
		void BeginProductUpdate(Side side, Dictionary<Side, uint> upgradeCode);

		// Summary:
		//     Begins the tier update.
		void BeginTierUpdate(Side side, Dictionary<Side, uint> tierUpdateSelected);

		// Summary:
		//     Returns the specified system information.
		HAFirmwareFieldUpgradeInfo GetUpgradeInfo(Side side);

		// Summary:
		//     Gets a value indicating whether the firmware update is half baked or
		//     not.
		bool IsHalfBakedFirmwareUpdate(Side side);

		// Summary:
		//     Returns a true/false value indicating whether or not the an update
		//     is available for the specified side.
		bool IsFirmwareUpdateAvailable(Side side);

		// Summary:
		//     Gets a value indicating whether the firmware update is half baked or
		//     not.
		bool IsHalfBakedFirmwareProductUpgrade(Side side);

		// Summary:
		//     Returns a true/false value indicating whether or not the a firmware
		//     product upgrade is available for the specified side.
		bool IsFirmwareProductUpgradeAvailable(Side side);

		// Summary:
		//     Gets a value indicating whether the product upgrade is half baked or
		//     not.
		bool IsHalfBakedProductUpgrade(Side side);

		// Summary:
		//     Returns a true/false value indicating whether or not the an update
		//     is available for the specified side.
		bool IsProductUpgradeAvailable(Side side);

		// Summary:
		//     Returns a true/false value indicating whether or not the a tier update
		//     is available for the specified side.
		bool IsTierUpdateAvailable(Side side);

		// Summary:
		//     Returns a true/false value indicating whether or not we are waiting
		//     on reads from a Universal Aero devices (in order to determine if there
		//     are any updates available).
		bool IsWaitingOnReads(Side side);
	}

	// Summary:
	//     Attempts to define services which abstract the holder of fitting comments.
	public interface IFittingCommentsStorageService
	{
		// Summary:
		//     Gets or sets the fitting comments.
		string FittingComments { get; set; }
	}

	// Summary:
	//     Supplies member information for a window or view.
	public interface IFittingSourceService
	{
		/// <summary>
		/// True when the given side came from a live instrument when the session started.
		/// </summary>
		bool WasSideOriginallyLive(Side side);
	}

	// Summary:
	//     The FittingViewModelContext is used to access services from Application/FittingApp.
	//     The FittingApp will pass it to IFittingViews when it loads them. Those
	//     can use it however they want.
	public interface IFittingViewModelContext
	{
		/// <summary>
		/// Services handed to every fitting view model; the one here shows whether the view is
		/// active.
		/// </summary>
		IIsActive IsActiveService { get; }

		// Summary:
		//     Gets the left instrument.
		FittingInstrument LeftInstrument { get; }

		// Summary:
		//     Gets the right instrument.
		FittingInstrument RightInstrument { get;  }

		// Summary:
		//     Gets the current side provider.
		ICurrentSideProvider CurrentSideProvider { get; }

		// Summary:
		//     Gets the navigation commands.
		INavigationCommands NavigationCommands { get; }

		/// <summary>
		/// Cross-ear services shared by all views: undo transactions, compatibility, sync behavior
		/// and cloud fitting.
		/// </summary>
		IBinauralTransactionManager BinauralTransactionManager { get; }
		IBinauralCompatibilityProvider BinauralCompatibilityProvider { get; }
		IE2EBehavior E2EBehavior { get; }
		ICloudFitting CloudFitting { get; }
	}

	// Summary:
	//     Supplies support for generating tone sequences.
	public interface IGenerateToneSequenceProvider
	{
		// Summary:
		//     Gets the command executor.
		IFeatureCommandExecutor ToneSequenceGenerator { get; }

		// Summary:
		//     Set the tone sequence for the specified side.
		void SetToneSequence(Side side, ToneSequence toneSequence);
	}

	// Summary:
	//     Supplies member information for a graph display.
	public interface IGraphDisplayModeChangeMenuItem
	{
		/// <summary>
		/// A display-mode menu item; call RaisePropertyChangeNotifications after its state changes
		/// so bindings refresh.
		/// </summary>
		string DisplayName { get; }
		bool IsEnabled { get; }
		bool IsActive { get; }
		DelegateCommand Selected { get; }
		void RaisePropertyChangeNotifications();
	}

	// Summary:
	//     Supplies initial navigation provider determination semantics.
	public interface IInitialNavigationProvider
	{
		/// <summary>
		/// Holds the destination to navigate to once a dialog closes, and whether this is the first
		/// navigation.
		/// </summary>
		NavigateTo NavigateToAfterDialog { get; set; }
		bool IsInitial { get; set; }
	}

	// Summary:
	//     Supplies member information for screening processing.
	public interface IInputStimulusChanged
	{
		/// <summary>
		/// Read the settings for Side.Mono to tell whether a change applies to the present
		/// configuration.
		/// </summary>
		InputStimulus InputStimulus { get; }

		// Summary:
		//     Fired to indicate the input stimulus changed. Please examine the settings
		//     for Side.Mono to determine if the changed input stimulus is applicable
		//     for the present configuration (e.g., binaural or monaural).
		event EventHandler InputStimulusChanged;
	}

	// Summary:
	//     Indicates a provider is capable of determining if an audiogram is in
	//     situ for the current audiogram provider.
	public interface IIsAudiogramInSituProvider
	{
		// Summary:
		//     Gets a value indicating whether the audiogram is considered in situ
		//     or not.
		bool IsAudiogramInSitu(Side side);
	}

	/// <summary>
	/// Items are compared for equality, so list selection can match by value. Separator marks an
	/// entry that only divides the list.
	/// </summary>
	public interface IMediaPlayerAudioFileDisplayItem : IEquatable<IMediaPlayerAudioFileDisplayItem>
	{
		string DisplayName { get; }
		string AudioFileID { get; }
		bool Separator { get; }
	}

	// Summary:
	//     Contain members that allow for playing audio files.
	public interface IMediaPlayerService
	{
		/// <summary>
		/// Plays an audio file by its ID; the flag chooses whether the player dialog is shown.
		/// </summary>
		bool MediaPlayerShowing { get; }
		void DoPlayFromExpertAssistant(string audioFileID, bool showMediaPlayerDialog);
	}

	// Summary:
	//     Supplies member information for an environment management provider.
	public interface IMemoryEnvironmentProvider
	{
		/// <summary>
		/// Raised when the environment of the current memory changes.
		/// </summary>
		event EventHandler CurrentMemoryEnvironmentChanged;
	}

	// Summary:
	//     Supplies navigation from feed back cancellation.
	public interface INavigateToFeedbackCanceller
	{
		/// <summary>
		/// Moves the screen to feedback cancellation.
		/// </summary>
		void Navigate();
	}

	// Summary:
	//     Indicates whether this active view is capable of handling pending state.
	public interface IPendingNavigationStateService
	{
		/// <summary>
		/// Holds state kept while a navigation is pending; it is typed object, so the receiver must
		/// know the expected type.
		/// </summary>
		object PendingNavigationState { get; set; }
	}

	// Summary:
	//     Handles the processing of prompting the user to accept auto sleep being
	//     enabled.
	public interface IPromptForAutoSleepTinnitusConflict
	{
		// Summary:
		//     Occurs when the auto sleep prompt to accept auto sleep is declined.
		event EventHandler AutoSleepPromptDeclined;

		// Summary:
		//     Prompts the user to accept auto sleep being enabled.
		bool ShowPromptToAcceptAutoSleepEnable();
		/// <summary>
		/// Checks used to spot a conflict between auto sleep and tinnitus before either prompt is
		/// shown.
		/// </summary>
		bool IsTinnitusEnabledInAnyMemory();
		bool IsAutoSleepEnabled();
		bool ShowPromptToAcceptTinnitusEnable();
	}

	// Summary:
	//     Handles the processing of prompting the user to accept the invalid binaural
	//     BNR configuration prompt.
	public interface IPromptForFrequencyLoweringBnrConflict
	{
		// Summary:
		//     Presents the prompt to alter the BNR state to a legal binaural value.
		//
		// Returns:
		//     A true value indicates the user accepted changing the BNR to a binaurally
		//     compatible state, e.g., on, off, extended.
		bool PromptUserToChangeBnr();

		// Summary:
		//     Presents the prompt to alter the Frequency Lowring state to a legal
		//     binaural value.
		//
		// Returns:
		//     A true value indicates the user accepted changing the Freqency Lowering
		//     to a binaurally compatible state, e.g., on, off.
		bool PromptUserToChangeFrequencyLowering();
		/// <summary>
		/// BNR is checked per side, and frequency lowering per memory or overall, to decide whether
		/// a binaural conflict prompt is needed.
		/// </summary>
		bool IsBnrEnabled(Side side);
		bool IsFrequencyLoweringEnabled(int memoryIndex);
		bool IsFrequencyLoweringEnabled();
	}

	// Summary:
	//     Supplies prompting services to alert user that cloud programming is enabled.
	//
	// Remarks:
	//     This prompt should always ask the question, like a modal dialog:
	//
	//     .... You Are Programming Your Patient's Hearing Aids Via the Cloud ....
	//
	//     - Cancel
	//     - Accept
	//
	//     The answer is stored in the [CloudProgrammingConsentHasBeenAccepted]
	//     property.
	public interface IPromptToAcceptCloudProgramming
	{
		// Summary:
		//     Gets a value indicating whether the user has been prompted for acceptance.
		bool CloudProgrammingConsentHasBeenAccepted { get; set; }

		// Summary:
		//     Presents the prompt to the user.
		//
		// Returns:
		//     Returns the result of the user's selection.
		bool ShowPromptToAcceptCloudProgramming();
	}

	// Summary:
	//     Supplies feature flatten response services for volume control and tinnitus.
	public interface IPromptToFlattenResponse
	{
		/// <summary>
		/// Each prompt lists the memories on each side it would flatten. The bool is the user's
		/// answer.
		/// </summary>
		bool PromptUserToFlattenResponseForVolumeControl(Side side, Dictionary<Side, IEnumerable<IMemory>> affectedMemories);
		bool PromptUserToFlattenResponseForTinnitus(Side side, Dictionary<Side, IEnumerable<IMemory>> affectedMemories);
	}

	// Summary:
	//     Supplies member information for a real ear display.
	public interface IRealEarProvider
	{
		// Summary:
		//     Launches the target preferences.
		void LaunchTargetPreferences();

		// Summary:
		//     Returns a true/false value indicating whether or not the Real Ear functionality
		//     is going to work on the active view.
		//
		// Parameters:
		//   viewTypeIsTestMode:
		//     This is an "out" value. It contains a true/false value indicating
		//     whether or not we're in some Test Mode. True also means that the current
		//     memory is not editable.
		bool ActiveViewSupportsRealEarFeature(out bool viewTypeIsTestMode);

		// Summary:
		//     Gets a value indicating whether or not the auto Real Ear feature
		//     may be visualized.
		bool ActiveViewSupportsAutoRealEarFeature { get; }
	}

	// Summary:
	//     Supplies member information for a real time display.
	public interface IRealTimeProvider
	{
		/// <summary>
		/// Members are grouped by prefix: CaptureManager_ for capture, Mediator_ for presentation
		/// state, DisplayManager_ for display styles.
		/// </summary>
		RealTimeCaptureManager CaptureManager_GetCaptureManager();

		// Summary:
		//     Directs the real time capture manager to capture a single snapshot.
		void CaptureManager_CaptureSnapshot();

		// Summary:
		//     Directs the real time data capture manager to flip to the alterate
		//     state (on vs off).
		void CaptureManager_ToggleRealTimeCaptureOverTime();

		// Summary:
		//     Occurs when the state of the real time enabled changes.
		event EventHandler CaptureManager_CaptureOverTimeActiveChanged;

		// Summary:
		//     Occurs when real time is actively liisting for data.
		event EventHandler CaptureManager_RealTimeForFittingRequestChanged;
		/// <summary>
		/// Current polling state; follow CaptureManager_RealTimeCurrentPollingChanged instead of
		/// checking it repeatedly.
		/// </summary>
		bool CaptureManager_IsRealTimeCurrentlyPolling();

		// Summary:
		//     Occurs when the state of the current polling changes.
		event EventHandler CaptureManager_RealTimeCurrentPollingChanged;
		/// <summary>
		/// Raised when a bulk replacement of captured composite data has finished.
		/// </summary>
		event EventHandler CaptureManager_CaptureCompositeBulkReplacementCompleted;
		/// <summary>
		/// Presentation state of the sound view. Each Mediator_ value has a matching changed event.
		/// </summary>
		bool IsCurrentViewSoundView();
		bool Mediator_IsRealTimePresentationAvailable { get; }
		bool Mediator_IsRealTimeViewPresented { get; set; }

		// Summary:
		//     Gets or sets a value indicating whether the real time view is paused.
		bool Mediator_RealTimeViewPaused { get; set; }
		bool Mediator_IsRealTimeIgnored { get; }
		event EventHandler Mediator_RealTimeViewPresentedChanged;
		event EventHandler Mediator_RealTimePresentationAvailableChanged;
		event EventHandler Mediator_RealTimeIgnoredChanged;
		event EventHandler Mediator_RealTimeViewPausedChanged;
		/// <summary>
		/// Calls the callback once for each display style, with its index and name.
		/// </summary>
		void EnumerateDisplayStyles(Action<int, string> callback);

		// Summary:
		//     Frees the options.
		void DisplayManager_FreeDisplayOptions();

		// Summary:
		//     Gets or sets the display style.
		int DisplayManager_DisplayStyle { get; set; }
		/// <summary>
		/// Options for the current display style; DisplayManager_FreeDisplayOptions releases them.
		/// </summary>
		IEnumerable<DisplayOptionInfo> DisplayManager_GetDisplayOptions();

		// Summary:
		//     Fires when the sound view display style has changed.
		event EventHandler DisplayManager_SoundViewDisplayStyleChanged;

		// Summary:
		//     Fires when the sound view display options change.
		event EventHandler DisplayManager_SoundViewDisplayOptionsChanged;
	}

	// Summary:
	//     Notifies an observer when a receiver change has completed.
	public interface IReceiverChangeCompletedProvider
	{
		/// <summary>
		/// Raised after a receiver change has completed.
		/// </summary>
		event EventHandler ReceiverChangeCompleted;
	}

	// Summary:
	//     Supplies facilities to indicate that a receiver change is in progress.
	public interface IReceiverChangeInProgressProvider
	{
		/// <summary>
		/// Used in pairs around a receiver change: deactivate before it starts, reactivate after it
		/// ends.
		/// </summary>
		void DeactivateNonEssentialViewModels();
		void ReactivateNonEssentialViewModels();
	}

	// Summary:
	//     Supplies member information for a receiver provider.
	public interface IReceiverChangeProvider
	{
		/// <summary>
		/// Gathers per-side receiver matrix changes for the update dialog, and the instruments
		/// whose settings should be kept.
		/// </summary>
		void AddToReceiverUpdateDialog(Side side, Matrix originalMatrix, Matrix selectedMatrix, IAudiologyInstrument sessionInstrument, RICReceiverTypeEnum destRicReceiverType);
		void AddToRetainSettingsInstrument(Side side, IAudiologyInstrument instrument);
		void ResetAutoPath(SideHelper sideHelper);
		/// <summary>
		/// Tells whether the 2009 user interface is supported.
		/// </summary>
		bool SupportsUserInterface2009 { get; }

		// Summary:
		//     Gets or sets a value indicating whether or not new receiver settings
		//     will be changed based upon existing receiver settings.
		bool RetainSettings { get; set; }
	}

	// Summary:
	//     Get header/footer information.
	public interface IReportHeaderDataProvider
	{
		/// <summary>
		/// Header and footer data for reports, including patient names.
		/// </summary>
		Image HeaderImage { get; }
		string PatientFirstName { get; }
		string PatientLastName { get; }
		string ApplicationVersion { get; }
		DateTime SessionDate { get; }
		/// <summary>
		/// Indicates whether the report uses the test date.
		/// </summary>
		bool UseDateOfTest { get; }
	}
}
