/*
 * Builds the fitting-summary screen model for a left/right pair of hearing instruments: per-memory
 * feature rows, a list of feature statuses, indicator-tone rows, paired accessories and user
 * controls. The constructor decides once which feature areas the connected instruments support and
 * fixes the memory-feature group layout, so those flags stay the same for the life of an instance.
 * SetActive subscribes to instrument, memory, adjustment and child view model events, and
 * SetInactive removes the same subscriptions. The handlers route back into the Refresh methods,
 * which rebuild their collections and raise PropertyChanged. Per-side feature statuses come from
 * IFeatureStatus implementations nested in the class; each one detects support, formats a status,
 * binds to its change events and supplies navigation.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows.Input;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Feature.AutoAcclimatization.Interfaces;
using Zenrovio.Hia.Audiology.Feature.Tinnitus.Interfaces;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.FeatureSupport;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Public;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Controls.General.WPF.ViewModels;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Inspire.FittingViews.WPF.AcousticAnalyzer;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.FittingViews.WPF.CommonViewModels;
using Zenrovio.Inspire.FittingViews.WPF.Indicators;
using Zenrovio.Inspire.FittingViews.WPF.NoiseControl.ViewModel;
using Zenrovio.Inspire.FittingViews.WPF.UserControls;
using Zenrovio.Inspire.FittingViews.WPF.UserControls.Accordion.ConfigurationSection;
using Zenrovio.Inspire.FittingViews.WPF.UserControls.ReportControl;
using Zenrovio.Inspire.FittingViews.WPF.WirelessConfiguration;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingSummary
{
	/// <summary>
	/// Exported through MEF with a NonShared creation policy, so every import gets its own instance
	/// with its own event subscriptions. The left/right fitting instruments (_LeftFI, _RightFI),
	/// side state, IsActive and the navigation helper are not declared in this class and come from
	/// AdjustmentFittingViewModel, whose activation and refresh hooks are overridden below.
	/// </summary>
	[Export]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public class FittingSummaryViewModel : AdjustmentFittingViewModel
	{
		#region Constans

		/// <summary>
		/// Placeholder text shown instead of a value when a side's memory is disabled or missing.
		/// It is also the default disabledValue in GetMemoryItemsForAdjustments and the fallback
		/// text in the tinnitus and CROS status helpers.
		/// </summary>
		private const string DISABLED_DATA_TEXT = "---";

		#endregion

		#region Fields

		private readonly AFIViewModel afiViewModel;
		private readonly SelfCheckViewModel selfCheckViewModel;
		/// <summary>
		/// Status strategies created once in the constructor. Their list order is the row order of
		/// Statuses. SetActive binds each strategy for every side that supports it, and SetInactive
		/// unbinds it under the same condition.
		/// </summary>
		private readonly List<IFeatureStatus> _FeatureStatuses;
		private readonly NoiseControlViewModel noiseControlViewModel;
		private readonly IndicatorsViewModel indicatorsViewModel;
		private readonly ConfigurationPanelViewModel configurationPanelViewModel;
		/// <summary>
		/// Layout of the memory-feature grid. The outer index is the group number and the position
		/// inside a group is the row number. It is built once from _supportsSoundManager and is
		/// read by GetFeatureGroupNumber and GetFeatureRowNumberWithinGroup on every section
		/// refresh.
		/// </summary>
		private readonly IEnumerable<IEnumerable<MemoryFeature>> _featureGroups;
		/// <summary>
		/// Not readonly because the SoundManagerViewModel import can replace it with the sound
		/// manager instance. Every acoustic-analyzer lookup, and the PropertyChanged subscriptions
		/// made in SetActive, go through this field.
		/// </summary>
		private AcousticAnalyzerViewModel acousticAnalyzerViewModel;
		/// <summary>
		/// Set in the constructor when either side's instrument has AdaptiveFeatures2. It selects
		/// the feature group layout and some automation labels, and it decides which class lists
		/// Quiet and Music are looked up in.
		/// </summary>
		private bool _supportsSoundManager;
		private bool isReport;
		/// <summary>
		/// Backing field for the imported sound manager. It is assigned only by the property
		/// setter, so a non-null value means acousticAnalyzerViewModel holds the same instance.
		/// </summary>
		private SoundManagerViewModel _soundManagerViewModel;
		/// <summary>
		/// Supplies ResetDataLogCommand. RefreshAdjustmentViewModels fires its CanExecuteChanged so
		/// that the button state follows instrument changes.
		/// </summary>
		private readonly ResetDataLogViewModel resetDataLogViewModel;

		#endregion

		#region Constructor

		[ImportingConstructor]
		public FittingSummaryViewModel(ResetDataLogViewModel resetDataLogViewModel, AFIViewModel afiViewModel, SelfCheckViewModel selfCheckViewModel,
			IPendingNavigationStateService pendingNavigationStateService, IFittingViewModelContext context, ICurrentMemoryIndexProvider currentMemoryIndexProvider, NoiseControlViewModel noiseControlViewModel, AcousticAnalyzerViewModel acousticAnalyzerViewModel, IndicatorsViewModel indicatorsViewModel, ConfigurationPanelViewModel configurationPanelViewModel
			, UserControlsReportControlViewModel userControlsReportControlViewModel)
			: base(context)
		{
			this.resetDataLogViewModel = resetDataLogViewModel;
			this.afiViewModel = afiViewModel;
			this.selfCheckViewModel = selfCheckViewModel;
			this.noiseControlViewModel = noiseControlViewModel;
			this.acousticAnalyzerViewModel = acousticAnalyzerViewModel;
			this.indicatorsViewModel = indicatorsViewModel;
			this.configurationPanelViewModel = configurationPanelViewModel;

			// Determine if we support SoundManager
			if (context.LeftInstrument.Instrument?.Has(AudiologyFeature.AdaptiveFeatures2) == true ||
				context.RightInstrument.Instrument?.Has(AudiologyFeature.AdaptiveFeatures2) == true)
			{
				this._supportsSoundManager = true;
			}

			// Must run after _supportsSoundManager is settled, because GetFeatureGroups picks its
			// layout from that flag, and every later section placement depends on the result.
			_featureGroups = GetFeatureGroups();

			this.CurrentMemoryIndexProvider = currentMemoryIndexProvider;
			this.UserControlsReportControlViewModel = userControlsReportControlViewModel;

			// Instrument info for each side, created with its third argument set to true.
			// ShowSerialNumberAndFirmware reads both results.
			this.LeftInstrumentInfo = InstrumentInfoViewModel.GetInstrumentInfo(context.LeftInstrument.Instrument, Side.Left, true);
			this.RightInstrumentInfo = InstrumentInfoViewModel.GetInstrumentInfo(context.RightInstrument.Instrument, Side.Right, true);
			// The support flags are computed once here. IsEarToEarConfigurationSupported reads
			// IsWirelessConfigurationSupported, so wireless must be evaluated first. The accessory
			// labels further down read IsBluetoothAccessoriesSupported, so that flag is also
			// needed before the dictionary is built.
			this.IsWirelessConfigurationSupported = this.GetSupportsWirelessConfiguration();
			this.IsBluetoothAccessoriesSupported = this.GetSupportsBluetoothAccessories();
			this.IsFrequencyTranslationSupported = this.GetSupportsFrequencyTranslation();
			this.IsEarToEarConfigurationSupported = this.GetSupportsEarToEarConfiguration();
			this.IsTinnitusSupported = this.GetSupportsTinnitus();
			this.IsDirectionalitySupported = this.GetSupportsDirectionality();
			this.IsAdaptiveFeaturesSupported = this.GetSupportsAdaptiveFeatures();
			// Navigation commands are resolved once through the inherited GetNavigationCommand.
			// GetFeatureCommand and several status strategies hand these same instances to grid
			// groups and status rows.
			this.NavigateToMemoriesCommand = this.GetNavigationCommand(commands => commands.NavigateToMemories);
			this.NavigateToIndicatorsCommand = this.GetNavigationCommand(commands => commands.NavigateToIndicators);
			this.NavigateToUserControlSyncingCommand = this.GetNavigationCommand(commands => commands.NavigateToUserControls);
			this.NavigateToWirelessConfigurationAccessoriesCommand = this.GetNavigationCommand(commands => commands.NavigateToWirelessConfigurationAccessories);
			this.NavigateToSelfLearningDialog = this.GetNavigationCommand(commands => commands.NavigateToUserControlsSelfLearning);
			this.NavigateToFrequencyTranslationCommand = this.GetNavigationCommand(commands => commands.NavigateToFrequencyTranslation);
			this.NavigateToTinnitusCommand = this.GetNavigationCommand(commands => commands.NavigateToTinnitus);
			this.NavigateToCommentsCommand = this.GetNavigationCommand(commands => commands.NavigateToFittingSummaryComments);
			// The order of this list is the display order of the status rows. AutoSleepStatus gets
			// a lambda instead of the prompt itself because PromptForAutoSleepTinnitusConflict is
			// a MEF property import, and MEF sets property imports only after the importing
			// constructor returns.
			this._FeatureStatuses = new List<IFeatureStatus>
			{
				new CrosStatus(),
				new FeedbackCancellationStatus(),
				new SelfLearningStatus(),
				new SelfCheckStatus(),
				new ExperienceLevelStatus(),
				new AutoAcclimatizationStatus(),
				new PowerOnDisplayStatus(),
				new RemoteProgrammingStatus(),
				new AutoSleepStatus(() => this.PromptForAutoSleepTinnitusConflict, this.BinauralTransactionManager),
				new ReminderIntervalStatus(),
				new OCLPlusStatus(),
				new SelfCheck2Status(),
				new FallManagementStatus()
			};

			// The remote-control accessory entry is labelled with the screen that hosts the
			// setting: common settings when Bluetooth accessories are supported, and the wireless
			// configuration and accessories view otherwise.
			var locationOfFeatureUsage = this.IsBluetoothAccessoriesSupported
				? UITranslator.GetString(InspireStringEnums.InspireStringKeys.CommonSettings)
				: UITranslator.GetString(InspireStringEnums.InspireStringKeys.WirelessConfigurationAndAccessoriesView);

			// Maps instrument adjustment names to accessory display labels. The keys are also the
			// adjustments SetActive watches and the suffixes of automation IDs in
			// RefreshAccessories. An entry whose adjustment is absent on every supported side
			// produces no accessory row.
			this.AccessoryAdjustmentNames = new Dictionary<string, string>
			{
				{ "RemoteControlEnabled", locationOfFeatureUsage },
				{ "CellPhoneEntertainmentDeviceEnabled", UITranslator.GetString(InspireStringEnums.InspireStringKeys.AccessoriesCellPhoneVideoDevice) },
				{ "LightningAdapterEnabled", UITranslator.GetString(InspireStringEnums.InspireStringKeys.AccessoriesLightningDevice) },
				{ "AudioStreamingEnabled", UITranslator.GetString(InspireStringEnums.InspireStringKeys.AccessoriesAudioStreamer) },
				{ "RemoteMicEnabled", UITranslator.GetString(InspireStringEnums.InspireStringKeys.AccessoriesRemoteMic) },
				{ "MiniMobileEnabled", UITranslator.GetString(InspireStringEnums.InspireStringKeys.AccessoriesMiniMicPlus) },
			};
		}

		#endregion

		#region Properties

		/// <summary>
		/// MEF property import. The value is kept only when it is non-null and the instruments
		/// support the sound manager; in that case it also replaces acousticAnalyzerViewModel, so
		/// every later analyzer lookup reads the sound manager. Any other value leaves both fields
		/// unchanged. The swap has to happen before SetActive, because SetInactive unsubscribes
		/// from whatever instance the field holds at that time.
		/// </summary>
		[Import]
		protected SoundManagerViewModel? SoundManagerViewModel
		{
			get => this._soundManagerViewModel;
			set
			{
				if (value != null && this._supportsSoundManager)
				{
					this._soundManagerViewModel = value;
					this.acousticAnalyzerViewModel = value;
				}
			}
		}

		/// <summary>
		/// Created in the constructor and never reassigned in this class. A null value makes
		/// ShowSerialNumberAndFirmware skip that side.
		/// </summary>
		public InstrumentInfoViewModel? RightInstrumentInfo { get; private set; }
        public InstrumentInfoViewModel? LeftInstrumentInfo { get; private set; }

        /// <summary>
        /// Property import for the prompt about conflicts between auto sleep and tinnitus.
        /// SetActive subscribes to its decline event only when either side has AutoSleep, and
        /// AutoSleepStatus reads it lazily through the constructor lambda.
        /// </summary>
        [Import]
		private IPromptForAutoSleepTinnitusConflict PromptForAutoSleepTinnitusConflict { get; set; }

		/// <summary>
		/// Used by OCLPlusStatus navigation to change the current memory, through mediation, before
		/// fine tuning opens.
		/// </summary>
		public ICurrentMemoryIndexProvider CurrentMemoryIndexProvider { get; private set; }

		/// <summary>
		/// A shared report control viewmodel for all Report Controls on Fitting Summary
		/// </summary>
		public UserControlsReportControlViewModel UserControlsReportControlViewModel { get; set; }

		#endregion

		#region Methods

		/// <summary>
		/// Activates the children and then hooks every event source that can change the summary.
		/// Instrument events are subscribed per single side of SupportedSide, and only for
		/// instruments whose definition supports MemoryInformation. SetInactive must mirror each
		/// subscription exactly; otherwise handlers stay attached, or get attached twice on the
		/// next activation. base.SetActive runs last, after every handler is in place.
		/// </summary>
		protected override void SetActive()
		{
			this.acousticAnalyzerViewModel.IsActive = true;
			this.configurationPanelViewModel.IsActive = true;
			this.UserControlsReportControlViewModel.IsActive = true;
			this.acousticAnalyzerViewModel.PropertyChanged += this.AcousticAnalyzerViewModelOnPropertyChanged;

			// The directionality class is subscribed only while the directionality-type section is
			// supported. SetInactive repeats the same check to decide whether to unsubscribe, so
			// the two conditions must stay identical.
			if (this.IsFeatureSupported(MemoryFeature.DirectionalityType))
			{
				this.acousticAnalyzerViewModel.DirectionalityClass.PropertyChanged += this.DirectionalityClassOnPropertyChanged;
			}

			if (this.IsAudiologyFeatureSupported(AudiologyFeature.AutoSleep))
			{
				this.PromptForAutoSleepTinnitusConflict.AutoSleepPromptDeclined += this.AutoSleepPromptDeclined;
			}

			// SingleSideIterator yields the individual sides contained in SupportedSide, so a
			// binaural fitting runs this body once for each instrument.
			foreach (Side side in new SideHelper(this.SupportedSide).SingleSideIterator)
			{
				var fi = GetInstrument(side);

				if (fi.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.MemoryInformation))
				{
					// A fitting formula change alters the star-normal memory text in the
					// memory-names section; see ModelAndTargetParameters_FittingFormulaChanged.
					fi.ModelAndTargetParameters.FittingFormulaChanged += this.ModelAndTargetParameters_FittingFormulaChanged;

					foreach (IMemory memory in fi.Instrument.Memories)
					{
						memory.MemoryEnvironmentChanged += this.memory_MemoryEnvironmentChanged;
					}

					// EnabledChanged and PositionChangeAttempted share one handler. Its (object,
					// EventArgs) signature accepts both argument types, and either event only
					// calls RefreshIndicators.
					foreach (IInstrumentAdjustment adjust in fi.Instrument.IndicatorToneAdjustments)
					{
						adjust.EnabledChanged += this.IndicatorEnable_PositionChangeAttempted;
					}

					foreach (IIndicator indicator in fi.Instrument.IndicatorMgr.Indicators.Values)
					{
						indicator.Enable.PositionChangeAttempted += this.IndicatorEnable_PositionChangeAttempted;
						indicator.IndicatorAvailableChanged += this.Indicator_IndicatorAvailableChanged;
					}

					// Each strategy is bound once for each side that supports it. Strategies
					// derived from AdjustmentPositionChangeFeatureStatusBase hold a single
					// callback, so a binaural binding stores the same FeatureStatus_Changed
					// handler twice on one instance, and both sides report through it.
					foreach (IFeatureStatus status in this._FeatureStatuses.Where(status => status.IsSupportedBy(fi.Instrument)))
					{
						status.BindToStatusChanged(fi, this.FeatureStatus_Changed);
					}

					// Only accessory adjustments that exist on this instrument are watched.
					// ContainsKey guards the indexer, and SetInactive uses the same guard for the
					// unsubscribe.
					foreach (string name in this.AccessoryAdjustmentNames.Keys)
					{
						if (fi.Instrument.Adjustments.ContainsKey(name))
						{
							fi.Instrument.Adjustments[name].PositionChangeAttempted += this.AccessoryAdjustment_PositionChangeAttempted;
						}
					}

					// The fall-management adjustments decide whether the manual-alert and
					// automatic-detection indicator rows appear, so their changes refresh the
					// indicators. Each adjustment is checked for null before it is subscribed.
					if (fi.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.FallManagement))
					{
						if (fi.Instrument.Adjustments["FallDetectionEnabled"] != null)
						{
							fi.Instrument.Adjustments["FallDetectionEnabled"].PositionChangeAttempted += this.FallDetectionEnabledAdjustment_PositionChangeAttempted;
						}

						if (fi.Instrument.Adjustments["GestureExtendedPress"] != null)
						{
							fi.Instrument.Adjustments["GestureExtendedPress"].PositionChangeAttempted += this.GestureExtendedPress_PositionChangeAttempted;
						}
					}
				}
			}

			this.afiViewModel.IsActive = true;

			base.SetActive();
		}

		/// <summary>
		/// Turning fall detection on or off changes whether the automatic fall alert row is listed;
		/// see IsAutomaticFallDetectionEnabled.
		/// </summary>
		private void FallDetectionEnabledAdjustment_PositionChangeAttempted(
			object sender, AdjustmentPositionChangeAttemptedEventArgs e)
		{
			this.RefreshIndicators();
		}

		/// <summary>
		/// The extended-press assignment decides whether the manual alert row is listed; see
		/// IsManualAlertAssignedToExtendedPress.
		/// </summary>
		private void GestureExtendedPress_PositionChangeAttempted(
			object sender, AdjustmentPositionChangeAttemptedEventArgs e)
		{
			this.RefreshIndicators();
		}

		/// <summary>
		/// Reacts only when the directionality class reports a change to its
		/// ComfortClassAdjustments property. Events with a null or blank property name are ignored;
		/// by INotifyPropertyChanged convention such events mean that all properties changed.
		/// </summary>
		private void DirectionalityClassOnPropertyChanged(
			object? sender, PropertyChangedEventArgs? propertyChangedEventArgs)
		{
			if (propertyChangedEventArgs is null ||
				string.IsNullOrWhiteSpace(propertyChangedEventArgs.PropertyName))
			{
				return;
			}

			// ExtractPropertyName reads the property name from the lambda, which gives
			// "ComfortClassAdjustments". The comparison therefore follows renames of that
			// property.
			if (string.Equals(propertyChangedEventArgs.PropertyName, this.ExtractPropertyName<ComfortClassAdjustmentsViewModel>(() => this.acousticAnalyzerViewModel.DirectionalityClass.ComfortClassAdjustments),
				StringComparison.InvariantCulture))
			{
				this.RefreshMemoryFeature(MemoryFeature.DirectionalityType);
			}
		}

		/// <summary>
		/// Handles replacement of the analyzer's whole DirectionalityClass. Only the
		/// directionality-type section is rebuilt; the other sections are left as they are.
		/// </summary>
		private void AcousticAnalyzerViewModelOnPropertyChanged(
			object? sender, PropertyChangedEventArgs? propertyChangedEventArgs)
		{
			if (propertyChangedEventArgs is null ||
				string.IsNullOrWhiteSpace(propertyChangedEventArgs.PropertyName))
			{
				return;
			}

			if (string.Equals(propertyChangedEventArgs.PropertyName, this.ExtractPropertyName<DirectionalityComfortClassViewModel>(() => this.acousticAnalyzerViewModel.DirectionalityClass),
				StringComparison.InvariantCulture))
			{
				this.RefreshMemoryFeature(MemoryFeature.DirectionalityType);
			}
		}

		/// <summary>
		/// Base handling runs first, so the memory sections are rebuilt from fitting data that has
		/// already been updated.
		/// </summary>
		protected override void leftFI_FittingDataChanged(
			object? sender, FittingInstrument.FittingDataChangedEventArgs e)
		{
			base.leftFI_FittingDataChanged(sender, e);

			this.RefreshMemoryFeatures();
		}

		/// <summary>
		/// Same as the left handler: base handling first, then every memory section is rebuilt.
		/// </summary>
		protected override void rightFI_FittingDataChanged(
			object? sender, FittingInstrument.FittingDataChangedEventArgs e)
		{
			base.rightFI_FittingDataChanged(sender, e);

			this.RefreshMemoryFeatures();
		}

		/// <summary>
		/// Rebuilds the status rows after the auto sleep prompt is declined, so that their
		/// adjustment view models are recreated from the instrument's current values.
		/// </summary>
		private void AutoSleepPromptDeclined(object? sender, EventArgs e)
		{
			this.RefreshStatuses();
		}

		/// <summary>
		/// Mirror of SetActive: the same conditions and the same handlers, removed in the same
		/// structure. Status adjustment view models are disposed after base.SetInactive, and
		/// RefreshStatuses creates new ones on the next rebuild.
		/// </summary>
		protected override void SetInactive()
		{
			this.acousticAnalyzerViewModel.IsActive = false;
			this.configurationPanelViewModel.IsActive = false;
			this.UserControlsReportControlViewModel.IsActive = false;
			this.acousticAnalyzerViewModel.PropertyChanged -= this.AcousticAnalyzerViewModelOnPropertyChanged;

			if (this.IsFeatureSupported(MemoryFeature.DirectionalityType))
			{
				this.acousticAnalyzerViewModel.DirectionalityClass.PropertyChanged -= this.DirectionalityClassOnPropertyChanged;
			}

			if (this.IsAudiologyFeatureSupported(AudiologyFeature.AutoSleep))
			{
				this.PromptForAutoSleepTinnitusConflict.AutoSleepPromptDeclined -= this.AutoSleepPromptDeclined;
			}

			foreach (Side side in new SideHelper(this.SupportedSide).SingleSideIterator)
			{
				var fi = GetInstrument(side);

				if (fi.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.MemoryInformation))
				{
					fi.ModelAndTargetParameters.FittingFormulaChanged -= this.ModelAndTargetParameters_FittingFormulaChanged;
					foreach (IMemory memory in fi.Instrument.Memories)
					{
						memory.MemoryEnvironmentChanged -= this.memory_MemoryEnvironmentChanged;
					}

					foreach (IInstrumentAdjustment adjust in fi.Instrument.IndicatorToneAdjustments)
					{
						adjust.EnabledChanged -= this.IndicatorEnable_PositionChangeAttempted;
					}

					foreach (IIndicator indicator in fi.Instrument.IndicatorMgr.Indicators.Values)
					{
						indicator.Enable.PositionChangeAttempted -= this.IndicatorEnable_PositionChangeAttempted;
						indicator.IndicatorAvailableChanged -= this.Indicator_IndicatorAvailableChanged;
					}

					foreach (IFeatureStatus status in this._FeatureStatuses.Where(status => status.IsSupportedBy(fi.Instrument)))
					{
						status.UnBindFromStatusChanged(fi, this.FeatureStatus_Changed);
					}

					foreach (string name in this.AccessoryAdjustmentNames.Keys)
					{
						if (fi.Instrument.Adjustments.ContainsKey(name))
						{
							fi.Instrument.Adjustments[name].PositionChangeAttempted -= this.AccessoryAdjustment_PositionChangeAttempted;
						}
					}

					if (fi.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.FallManagement))
					{
						if (fi.Instrument.Adjustments["FallDetectionEnabled"] != null)
						{
							fi.Instrument.Adjustments["FallDetectionEnabled"].PositionChangeAttempted -= this.FallDetectionEnabledAdjustment_PositionChangeAttempted;
						}

						if (fi.Instrument.Adjustments["GestureExtendedPress"] != null)
						{
							fi.Instrument.Adjustments["GestureExtendedPress"].PositionChangeAttempted -= this.GestureExtendedPress_PositionChangeAttempted;
						}
					}
				}
			}

			base.SetInactive();

			this.DisposeStatuses();
		}

		/// <summary>
		/// Releases the adjustment bindings held by the current status rows. It does nothing when
		/// Statuses has not been built yet. RefreshStatuses calls it before replacing the
		/// collection.
		/// </summary>
		private void DisposeStatuses()
		{
			if (this.Statuses != null)
			{
				foreach (StatusViewModel status in this.Statuses)
				{
					status.DisposeAdjustments();
				}
			}
		}

		#endregion

		#region AdjustmentFittingViewModel Implementation

		/// <summary>
		/// Inherited refresh hook that rebuilds every section of the summary in a fixed order:
		/// indicators, statuses, accessories, memory sections, the reset-data-log command state,
		/// then user controls.
		/// </summary>
		protected override void RefreshAdjustmentViewModels()
		{
			this.RefreshIndicators();
			this.RefreshStatuses();
			this.RefreshAccessories();
			this.RefreshMemoryFeatures();
			this.resetDataLogViewModel.Command.FireCanExecuteChanged();
			this.RefreshUserControls();
		}

		/// <summary>
		/// True when either side supports at least one of four features: UserControls,
		/// FineTuningAdjustments, SelfLearning or RemoteControlledHarmonyMNP.
		/// </summary>
		public bool SupportsUserControls => this.DoesEitherSideSupportFeature(AudiologyFeature.UserControls) ||
			this.DoesEitherSideSupportFeature(AudiologyFeature.FineTuningAdjustments) ||
			this.DoesEitherSideSupportFeature(AudiologyFeature.SelfLearning) ||
			this.DoesEitherSideSupportFeature(AudiologyFeature.RemoteControlledHarmonyMNP);

		/// <summary>
		/// Evaluates the predicate for each side's fitting instrument. A side with no fitting
		/// instrument or no audiology instrument counts as not supporting the feature.
		/// </summary>
		private bool DoesEitherSideSupportFeature(AudiologyFeature audiologyFeature)
		{
			return this.Instruments.Either((FittingInstrument? fi, Side side) => (fi?.Instrument != null) && fi.Instrument.Definition.SupportsAudiologyFeature(audiologyFeature));
		}

		/// <summary>
		/// Replaces the list with a materialized copy and then raises the notification explicitly,
		/// since the auto-property raises none of its own.
		/// </summary>
		private void RefreshUserControls()
		{
			this.UserControls = this.GetSupportedUserControls().ToList();
			this.RaisePropertyChanged(() => this.UserControls);
		}

		public IEnumerable<GestureBasedUserControlModel> UserControls
		{
			get;
			private set;
		}

		/// <summary>
		/// Always asks the configuration panel for both sides' gesture-based user controls,
		/// whatever CurrentSide is.
		/// </summary>
		private IEnumerable<GestureBasedUserControlModel> GetSupportedUserControls()
		{
			return UserControlsUtilities.GetUserControlsByGesture(this.configurationPanelViewModel, Side.Both);
		}

		/// <summary>
		/// Gate used throughout the class. A side contributes data only when the base reports its
		/// instrument supported and the instrument's definition has MemoryInformation.
		/// </summary>
		private bool ShouldShowSummary(FittingInstrument fi)
		{
			return this.IsInstrumentSupported(fi) &&
				   fi.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.MemoryInformation);
		}

		/// <summary>
		/// Translated "not supported" text for sides or memories that lack a feature.
		/// </summary>
		private static string GetNAString()
		{
			return UITranslator.GetString(InspireStringEnums.InspireStringKeys.Notsupported);
		}

		/// <summary>
		/// Side switching is turned off for this view; cells show both sides at once.
		/// </summary>
		public override bool AllowSideChange => false;

		/// <summary>
		/// &amp;&amp; binds tighter than ||, so each side's info is checked for null and then for a
		/// non-blank firmware version or serial number before the two sides are combined. Example:
		/// right info blank in both fields, left info with a serial number → true.
		/// </summary>
		public bool ShowSerialNumberAndFirmware
		{
			get
			{
				return this.RightInstrumentInfo is not null && (!string.IsNullOrWhiteSpace(this.RightInstrumentInfo.FirmwareVersion) ||
					!string.IsNullOrWhiteSpace(this.RightInstrumentInfo.SerialNumber)) || this.LeftInstrumentInfo is not null && (!string.IsNullOrWhiteSpace(this.LeftInstrumentInfo.FirmwareVersion) ||
					!string.IsNullOrWhiteSpace(this.LeftInstrumentInfo.SerialNumber));
			}
		}

		/// <summary>
		/// Rebuilds one grid section: a header cell followed by one cell per visible memory, stored
		/// at the row given by the feature's position in _featureGroups. An unsupported feature
		/// returns early and leaves any row built earlier in place. Example without the sound
		/// manager: DirectionalityPlus is group 3, row 2, so Groups and that group's Rows are
		/// padded up to those indices, and then that row's Items are replaced.
		/// </summary>
		private void RefreshMemoryFeature(MemoryFeature feature)
		{
			if (!this.IsFeatureSupported(feature))
			{
				return;
			}

			var stringToGridFriendlyNameConverter = new StringToGridFriendlyNameConverter();
			// Only the memory-environments section is a header row. It gets the memory header
			// template, left alignment, and a group flagged IsHeader.
			bool isHeaderRow = feature == MemoryFeature.MemoryEnvironments;
			string featureHeader = this.GetFeatureHeader(feature);

			// The header cell carries the heading text together with the feature. Its automation
			// label is the grid-friendly form of the heading followed by "Header".
			MemoryFeatureDataItem headerItem =
				new MemoryFeatureDataItem
				{
					Data = Tuple.Create(featureHeader, feature),
					TemplateName = isHeaderRow ? "MemoryHeaderTemplate" : "HeaderTemplate",
					HorizontalAlignment = isHeaderRow ? System.Windows.HorizontalAlignment.Left : System.Windows.HorizontalAlignment.Right,
					AutomationLabel = (stringToGridFriendlyNameConverter.Convert(featureHeader, typeof(string), null,
						System.Globalization.CultureInfo.InvariantCulture) as string) + "Header"
				};

			List<MemoryFeatureDataItem> items = new List<MemoryFeatureDataItem> { headerItem };
			items.AddRange(this.GetItemsForMemoryFeature(feature));
			// The container is created on the first refresh and then changed in place, so rows
			// that belong to other features are kept.
			if (this.MemoryFeatureData == null)
			{
				this.MemoryFeatureData = new MemoryFeatureData { Groups = new List<MemoryFeatureDataGroup>() };
			}

			int groupNumber = this.GetFeatureGroupNumber(feature);
			// GetElementAt pads the list with new empty groups or rows until the index exists,
			// which lets sections be filled in any order.
			MemoryFeatureDataGroup group = this.GetElementAt(this.MemoryFeatureData.Groups, groupNumber, () => new MemoryFeatureDataGroup { Rows = new List<MemoryFeatureDataRow>() });
			group.NavigationCommand = this.GetFeatureCommand(feature);
			group.NavigationToolTip = this.GetFeatureToolTip(feature);
			group.IsHeader = isHeaderRow;
			group.AutomationLabel = this.GetFeatureGroupAutomationLabel(feature);

			MemoryFeatureDataRow row = this.GetElementAt(group.Rows,
				this.GetFeatureRowNumberWithinGroup(groupNumber, feature), () => new MemoryFeatureDataRow());
			row.Items = items;
			// One notification per rebuilt section; RefreshMemoryFeatures therefore raises it once
			// for every supported feature.
			this.RaisePropertyChanged(() => this.MemoryFeatureData);
		}

		/// <summary>
		/// Automation name for a section's group. With the sound manager, Music belongs to Comfort
		/// and Quiet to SoundEnhancement, which matches where GetFeatureGroups places them. Without
		/// it, Music has its own group and Quiet sits under Comfort. Features with no case get an
		/// empty string.
		/// </summary>
		private string GetFeatureGroupAutomationLabel(MemoryFeature feature)
		{
			switch (feature)
			{
				case MemoryFeature.MemoryEnvironments:
					return "Memories";
				case MemoryFeature.SpectralIq:
					return "SpectralIq";
				case MemoryFeature.DirectionalityType:
				case MemoryFeature.DirectionalityPlus:
				case MemoryFeature.NaturalEar:
					return "Directionality";
				case MemoryFeature.Music:
					return this._supportsSoundManager ? "Comfort" : "Music";
				case MemoryFeature.MonauralNoiseReduction:
				case MemoryFeature.BinauralNoiseReduction:
					return "SoundEnhancement";
				case MemoryFeature.Quiet:
					return this._supportsSoundManager ? "SoundEnhancement" : "Comfort";
				case MemoryFeature.VoiceIq:
				case MemoryFeature.Wind:
				case MemoryFeature.Machine:
				case MemoryFeature.TransientNoiseReduction:
					return "Comfort";
				case MemoryFeature.Tinnitus:
					return "Tinnitus";
				case MemoryFeature.Cros:
					return "Cros";
				case MemoryFeature.SpatialHearing:
					return "SpatialHearing";
				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// Two fixed layouts, each with eight groups. The sound-manager layout puts both
		/// noise-reduction features with Quiet and moves Music into the group with transient noise,
		/// wind and machine. The other layout lists Music alone and VoiceIq with Quiet, Wind and
		/// Machine. A feature that is missing from the chosen layout is placed in group 0 by
		/// GetFeatureGroupNumber.
		/// </summary>
		private IEnumerable<IEnumerable<MemoryFeature>> GetFeatureGroups()
		{
			if (this._supportsSoundManager)
			{
				return new List<List<MemoryFeature>>
			{
				new List<MemoryFeature> { MemoryFeature.MemoryEnvironments },
				new List<MemoryFeature> { MemoryFeature.Cros },
				new List<MemoryFeature> { MemoryFeature.SpectralIq },
				new List<MemoryFeature> { MemoryFeature.DirectionalityType, MemoryFeature.NaturalEar, MemoryFeature.DirectionalityPlus },
				new List<MemoryFeature> { MemoryFeature.BinauralNoiseReduction, MemoryFeature.MonauralNoiseReduction, MemoryFeature.Quiet },
				new List<MemoryFeature> { MemoryFeature.TransientNoiseReduction, MemoryFeature.Wind, MemoryFeature.Machine, MemoryFeature.Music },
				new List<MemoryFeature> { MemoryFeature.SpatialHearing },
				new List<MemoryFeature> { MemoryFeature.Tinnitus },
			};
			}

			return new List<List<MemoryFeature>>
			{
				new List<MemoryFeature> { MemoryFeature.MemoryEnvironments },
				new List<MemoryFeature> { MemoryFeature.Cros },
				new List<MemoryFeature> { MemoryFeature.SpectralIq },
				new List<MemoryFeature> { MemoryFeature.DirectionalityType, MemoryFeature.NaturalEar, MemoryFeature.DirectionalityPlus },
				new List<MemoryFeature> { MemoryFeature.Music },
				new List<MemoryFeature> { MemoryFeature.VoiceIq, MemoryFeature.Quiet, MemoryFeature.Wind, MemoryFeature.Machine },
				new List<MemoryFeature> { MemoryFeature.SpatialHearing },
				new List<MemoryFeature> { MemoryFeature.Tinnitus },
			};
		}

		/// <summary>
		/// The position of the feature inside its group, which becomes the row index. A group
		/// number beyond the layout falls back to row 0.
		/// </summary>
		private int GetFeatureRowNumberWithinGroup(int group, MemoryFeature feature)
		{
			if (!(this._featureGroups.ElementAtOrDefault(group) is IList<MemoryFeature> groupAsList))
			{
				return 0; // if we get here, something is really wrong...
			}

			return groupAsList.IndexOf(feature);
		}

		/// <summary>
		/// Linear scan that returns the first group containing the feature. For example, Tinnitus
		/// is group 7 in both layouts and Cros is group 1.
		/// </summary>
		private int GetFeatureGroupNumber(MemoryFeature feature)
		{
			for (int index = 0; index < this._featureGroups.Count(); index++)
			{
				if (this._featureGroups.ElementAt(index).Contains(feature))
				{
					return index;
				}
			}

			return 0; // if we get here, something is really wrong...
		}

		/// <summary>
		/// Enum.GetValues lists members in numeric order, so MemoryEnvironments is refreshed first
		/// and TransientNoiseReduction last. Unsupported members are skipped inside
		/// RefreshMemoryFeature.
		/// </summary>
		private void RefreshMemoryFeatures()
		{
			foreach (MemoryFeature feature in Enum.GetValues(typeof(MemoryFeature)))
			{
				this.RefreshMemoryFeature(feature);
			}
		}

		/// <summary>
		/// Tooltip for a section's navigation. The sound-processing, directionality and spatial
		/// hearing sections share one formatted text that embeds the current instrument's
		/// translated ACL feature synonym. Features with no case get null.
		/// </summary>
		private string GetFeatureToolTip(MemoryFeature feature)
		{
			switch (feature)
			{
				case MemoryFeature.MemoryEnvironments:
					return UITranslator.GetString(InspireStringEnums.InspireStringKeys.EnvDescriptorsCharacteristicsView);
				case MemoryFeature.SpectralIq:
					return UITranslator.GetString(InspireStringEnums.InspireStringKeys.FittingSummarySpectralIQ);
				case MemoryFeature.Tinnitus:
					return UITranslator.GetString(InspireStringEnums.InspireStringKeys.FittingSummaryTinnitus);
				case MemoryFeature.VoiceIq:
				case MemoryFeature.Quiet:
				case MemoryFeature.Wind:
				case MemoryFeature.Machine:
				case MemoryFeature.Music:
				case MemoryFeature.DirectionalityType:
				case MemoryFeature.DirectionalityPlus:
				case MemoryFeature.SpatialHearing:
				case MemoryFeature.NaturalEar:
				case MemoryFeature.MonauralNoiseReduction:
				case MemoryFeature.BinauralNoiseReduction:
				case MemoryFeature.TransientNoiseReduction:
					return string.Format(System.Globalization.CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys.FittingSummaryAdvanceSoundACL), this.GetACurrentFittingInstrument().Instrument.GetTranslatedSynonym(Synonyms.ACLFeature));
				case MemoryFeature.Cros:
					return UITranslator.GetString(InspireStringEnums.InspireStringKeys.UseCrosView);
				default:
					return null;
			}
		}

		/// <summary>
		/// Navigation target for each section. The sound-processing, directionality and spatial
		/// hearing sections all open noise control, and each call builds its command through the
		/// inherited GetNavigationCommand. Features with no case return null, which leaves the
		/// group without a command.
		/// </summary>
		private ICommand GetFeatureCommand(MemoryFeature feature)
		{
			switch (feature)
			{
				case MemoryFeature.MemoryEnvironments:
					return this.NavigateToMemoriesCommand;
				case MemoryFeature.SpectralIq:
					return this.NavigateToFrequencyTranslationCommand;
				case MemoryFeature.Tinnitus:
					return this.NavigateToTinnitusCommand;
				case MemoryFeature.VoiceIq:
				case MemoryFeature.Quiet:
				case MemoryFeature.Wind:
				case MemoryFeature.Machine:
				case MemoryFeature.Music:
				case MemoryFeature.MonauralNoiseReduction:
				case MemoryFeature.BinauralNoiseReduction:
				case MemoryFeature.TransientNoiseReduction:
					return this.GetNavigationCommand(commands => commands.NavigateToNoiseControl);
				case MemoryFeature.DirectionalityType:
				case MemoryFeature.DirectionalityPlus:
				case MemoryFeature.NaturalEar:
					return this.GetNavigationCommand(commands => commands.NavigateToNoiseControl);
				case MemoryFeature.SpatialHearing:
					return this.GetNavigationCommand(commands => commands.NavigateToNoiseControl);
				case MemoryFeature.Cros:
					return this.GetNavigationCommand(commands => commands.NavigateToCros);
				default:
					return null;
			}
		}

		/// <summary>
		/// Side indicator templates apply only in report mode; outside it the method returns null.
		/// The name is assembled from the side: Side.Left with isHeader true gives
		/// "ReportLeftSideIndicatorHeaderTemplate", and Side.Right with isHeader false gives
		/// "ReportRightSideIndicatorTemplate".
		/// </summary>
		private string? GetBinauralValuesSideIndicatorTemplateName(Side side, bool isHeader)
		{
			if (!this.IsReport)
			{
				return null;
			}

			StringBuilder sb = new StringBuilder();
			sb.Append("Report");
			sb.Append(side.ToString());
			sb.Append("SideIndicator");

			if (isHeader)
			{
				sb.Append("Header");
			}

			sb.Append("Template");

			return sb.ToString();
		}

		/// <summary>
		/// Side indicators are forced when the memory index is greater than the last entry of
		/// either side's memory index list, meaning that one side has fewer memories. Example:
		/// right indices [0,1,2,3] and left [0,1]; memory 3 is greater than 1, so that row always
		/// shows its side indicators. An empty list never forces them.
		/// </summary>
		private BinauralValuesControlViewModel CreateBinauralValuesModelForMemory(string? rowName,
			IList<int> rightMemoryIndices, IList<int> leftMemoryIndices, int memoryIndex, bool isHeader = false)
		{
			var alwaysShowSideIndicators = (rightMemoryIndices.Count > 0 && memoryIndex > rightMemoryIndices.LastOrDefault()) ||
										   (leftMemoryIndices.Count > 0 && memoryIndex > leftMemoryIndices.LastOrDefault());
			return this.CreateBinauralValuesModel(rowName, alwaysShowSideIndicators, isHeader);
		}

		/// <summary>
		/// Builds an empty row model with the report-specific side indicator templates and no
		/// shared size scope. Callers add their BinauralValuesControlItem afterwards.
		/// </summary>
		private BinauralValuesControlViewModel CreateBinauralValuesModel(string? rowName,
			bool alwaysShowSideIndicators = false, bool isHeader = false)
		{
			return new BinauralValuesControlViewModel(null, null, this.GetBinauralValuesSideIndicatorTemplateName(Side.Right, isHeader),
				this.GetBinauralValuesSideIndicatorTemplateName(Side.Left, isHeader))
			{
				RowName = rowName,
				ScopeSharedSizeGroup = false,
				AlwaysShowSideIndicators = alwaysShowSideIndicators
			};
		}

		/// <summary>
		/// Produces the per-memory cells of one section. A side's instrument is left null when
		/// ShouldShowSummary rejects it, so the status helpers receive null and return placeholders
		/// for that side. The memory index lists feed the side-indicator rule, visibleIndices
		/// decides how many cells are made and which memory each one shows, and supportedSide
		/// limits the Exists flags to FeatureSupportedSide. When a sound-class view model is not
		/// available yet, placeholder cells keep the grid shape.
		/// </summary>
		private IEnumerable<MemoryFeatureDataItem?> GetItemsForMemoryFeature(MemoryFeature feature)
		{
			IAudiologyInstrument? rightInstrument = this.ShouldShowSummary(this._RightFI) ? this._RightFI.Instrument : null;
			IAudiologyInstrument? leftInstrument = this.ShouldShowSummary(this._LeftFI) ? this._LeftFI.Instrument : null;

			IList<int> rightMemoryIndices = new List<int>();
			IList<int> leftMemoryIndices = new List<int>();

			if (rightInstrument != null)
			{
				rightMemoryIndices = rightInstrument.Memories.Select(mem => mem.MemoryIndex).AsList();
			}

			if (leftInstrument != null)
			{
				leftMemoryIndices = leftInstrument.Memories.Select(mem => mem.MemoryIndex).AsList();
			}

			// Memory indices that are visible across both shown instruments; the sections that
			// loop over memories produce one cell for each entry.
			List<int> visibleIndices = MemoriesUtils.GetVisibleMemoryIndicesForAllInstruments(rightInstrument, leftInstrument);
			var supportedSide = new SideHelper(this.FeatureSupportedSide);
			switch (feature)
			{
				// Memory-names section. Display numbers are 1-based, so index 0 is labelled
				// "Memory1", and each label tuple also carries the auto-streaming flag and the row
				// model.
				case MemoryFeature.MemoryEnvironments:
					List<MemoryFeatureDataItem> memoryEnvs = new List<MemoryFeatureDataItem>(visibleIndices.Count);

					foreach (int index in visibleIndices)
					{
						var displayIndex = index + 1;
						var model = this.CreateBinauralValuesModelForMemory("Memory" + displayIndex, rightMemoryIndices, leftMemoryIndices, index, isHeader: true);
						model.Items.Add(new BinauralValuesControlItem
						{
							ColumnName = "MemoryNames",
							TemplateName = "MemoryEnvironmentValuesTemplate",
							RightValue = this.GetMemoryDisplayText(this._RightFI, index),
							LeftValue = this.GetMemoryDisplayText(this._LeftFI, index),
							RightValueExists = IsSideSupportedAtMemoryIndex(Side.Right, index, supportedSide),
							LeftValueExists = IsSideSupportedAtMemoryIndex(Side.Left, index, supportedSide)
						});

						// A memory counts as auto-streaming when the right instrument says so. The
						// left instrument is asked only when the right did not report it.
						bool isAutoStreamingMemory = false;

						if (rightInstrument != null)
						{
							IMemory? rightMemory = rightInstrument.GetMemory(index);
							isAutoStreamingMemory = rightMemory != null && rightMemory.IsAutoStreamingMemory;
						}

						if (isAutoStreamingMemory == false && leftInstrument != null)
						{
							IMemory? leftMemory = leftInstrument.GetMemory(index);
							isAutoStreamingMemory = leftMemory != null && leftMemory.IsAutoStreamingMemory;
						}

						memoryEnvs.Add(new MemoryFeatureDataItem
						{
							TemplateName = "MemoryEnvironmentLabelsTemplate",
							Data = Tuple.Create(displayIndex, isAutoStreamingMemory, model),
							AutomationLabel = "Memory" + displayIndex
						});
					}

					return memoryEnvs;

				case MemoryFeature.SpectralIq:
					List<MemoryFeatureDataItem> spectralIqs = new List<MemoryFeatureDataItem>(visibleIndices.Count);
					foreach (int index in visibleIndices)
					{
						// A disabled or missing memory on a side is shown as "---" in a string
						// template instead of a per-side bool.
						bool rightSideDisabled = this.IsMemoryDisabled(index, Side.Right);
						bool leftSideDisabled = this.IsMemoryDisabled(index, Side.Left);

						// A CROS transmitter side never has a value in this section, even when its
						// memory exists.
						bool rightValueExists = IsSideSupportedAndNotTransmitterAtMemoryIndex(Side.Right, index, supportedSide);
						bool leftValueExists = IsSideSupportedAndNotTransmitterAtMemoryIndex(Side.Left, index, supportedSide);

						// single side settings not relevant in report, but we need to show something, so it falls back to the boolPerSide Template.
						BinauralValuesControlItem item = new BinauralValuesControlItem
						{
							ColumnName = "SpectralIq",
							RightValueExists = rightValueExists,
							LeftValueExists = leftValueExists
						};

						if (rightSideDisabled)
						{
							item.RightTemplateName = "StringValueTemplate";
							item.RightValue = DISABLED_DATA_TEXT;
						}
						else
						{
							item.RightTemplateName = "BoolPerSideTemplate";
							item.RightValue = GetSpectralIqSideStatus(rightInstrument, index);
						}

						if (leftSideDisabled)
						{
							item.LeftTemplateName = "StringValueTemplate";
							item.LeftValue = DISABLED_DATA_TEXT;
						}
						else
						{
							item.LeftTemplateName = "BoolPerSideTemplate";
							item.LeftValue = GetSpectralIqSideStatus(leftInstrument, index);
						}

						BinauralValuesControlViewModel model = this.CreateBinauralValuesModelForMemory("SpectralIq" + (index + 1), rightMemoryIndices,
							leftMemoryIndices, index, isHeader: false);
						model.Items.Add(item);

						// Side indicators are also forced when a CROS transmitter is fitted,
						// provided at least one side is enabled and a value exists. Example: right
						// memory disabled, left enabled with a value, and a CrosT2 on either side
						// → indicators are forced.
						model.AlwaysShowSideIndicators |= !(rightSideDisabled && leftSideDisabled) && (rightValueExists || leftValueExists) && this.IsEitherSideCrosTransmitter();

						spectralIqs.Add(new MemoryFeatureDataItem
						{
							Data = model,
							TemplateName = "BinauralValuesTemplate",
							AutomationLabel = "SpectralIq" + (index + 1)
						});
					}

					return spectralIqs;
				case MemoryFeature.Tinnitus:
					List<MemoryFeatureDataItem> tinnitusBoolPerSideItems = new List<MemoryFeatureDataItem>(visibleIndices.Count);
					foreach (int index in visibleIndices)
					{
						// Each side shows the text from GetTinnitusSideStatus; a null instrument
						// or a disabled memory gives "---".
						string leftStatus = this.GetTinnitusSideStatus(leftInstrument, index);
						string rightStatus = this.GetTinnitusSideStatus(rightInstrument, index);
						BinauralValuesControlViewModel model = this.CreateBinauralValuesModelForMemory("Tinnitus" + (index + 1), rightMemoryIndices, leftMemoryIndices, index, isHeader: false);

						var rightValueExists = IsSideSupportedAndNotTransmitterAtMemoryIndex(Side.Right, index, supportedSide);
						var leftValueExists = IsSideSupportedAndNotTransmitterAtMemoryIndex(Side.Left, index, supportedSide);

						model.Items.Add(new BinauralValuesControlItem
						{
							ColumnName = "Tinnitus",
							TemplateName = "StringValueTemplate",
							RightValue = rightStatus,
							LeftValue = leftStatus,
							RightValueExists = rightValueExists,
							LeftValueExists = leftValueExists
						});

						int indexClosureCopy = index; // need a local copy to avoid potential strange resharper behaviors.
						// True when either side's memory at this index is disabled or missing; any
						// such side prevents the forced side indicators below.
						bool eitherSideDisabled = this.Instruments.Either((fi, side) => this.IsMemoryDisabled(indexClosureCopy, side));
						model.AlwaysShowSideIndicators |= (!eitherSideDisabled) && (rightValueExists || leftValueExists) && this.IsEitherSideCrosTransmitter();

						tinnitusBoolPerSideItems.Add(new MemoryFeatureDataItem { Data = model, TemplateName = "BinauralValuesTemplate", AutomationLabel = "Tinnitus" + (index + 1) });
					}

					return tinnitusBoolPerSideItems;

				// The noise-reduction features appear only in the sound-manager layout. The class
				// is found by matching its SoundClassText against the translated heading, so the
				// two texts must stay identical. A missing list or class yields placeholder cells
				// labelled "SoundEnhancement".
				case MemoryFeature.MonauralNoiseReduction:
				case MemoryFeature.BinauralNoiseReduction:
					if (this.SoundManagerViewModel?.SoundEnhancementClasses == null)
					{
						// Noise controls not yet loaded... fall back to fake items.
						return GetFakeMemoryItems(feature, visibleIndices.Count, "SoundEnhancement");
					}

					SoundEnhancementClassViewModel? soundEnhancementClass = this.SoundManagerViewModel.SoundEnhancementClasses.FirstOrDefault(x => string.Equals(x.SoundClassText,
						this.GetFeatureHeader(feature), StringComparison.InvariantCulture));

					if (soundEnhancementClass == null || soundEnhancementClass.ComfortClassAdjustments == null)
					{
						// ComfortClassViewModel is not supported by the model. fall back to fake items (this may occur if a client explicitly sets the feature to not supported in the button config xml)
						return GetFakeMemoryItems(feature, visibleIndices.Count, "SoundEnhancement");
					}

					// GetAdjustmentString turns each side's adjustment position into its
					// performance text.
					return this.GetMemoryItemsForComfortClassAdjustments(soundEnhancementClass, rightMemoryIndices, leftMemoryIndices, GetAdjustmentString);

				// Quiet is looked up in a list that depends on the mode: the sound manager's
				// SoundEnhancementClasses, or the analyzer's ComfortClasses. The automation prefix
				// follows that choice, so placeholder cells carry the same prefix as real ones.
				case MemoryFeature.Quiet:
					string automationPrefix = "Comfort";
					ComfortClassViewModel? speechInQuietClass;
					if (this._supportsSoundManager && this.SoundManagerViewModel != null)
					{
						automationPrefix = "SoundEnhancement";
						speechInQuietClass = this.SoundManagerViewModel.SoundEnhancementClasses?.FirstOrDefault(x => string.Equals(x.SoundClassText,
						this.GetFeatureHeader(feature), StringComparison.InvariantCulture));
					}
					else
					{
						speechInQuietClass = this.acousticAnalyzerViewModel.ComfortClasses?.FirstOrDefault(x => string.Equals(x.SoundClassText,
						this.GetFeatureHeader(feature), StringComparison.InvariantCulture));
					}
					if (speechInQuietClass == null)
					{
						// Noise controls not yet loaded... fall back to fake items.
						return GetFakeMemoryItems(feature, visibleIndices.Count, automationPrefix);
					}

					if (speechInQuietClass.ComfortClassAdjustments == null)
					{
						// ComfortClassViewModel is not supported by the model. fall back to fake items (this may occur if a client explicitly sets the feature to not supported in the button config xml)
						return GetFakeMemoryItems(feature, visibleIndices.Count, automationPrefix);
					}

					return this.GetMemoryItemsForComfortClassAdjustments(speechInQuietClass, rightMemoryIndices, leftMemoryIndices, GetAdjustmentString);

				// Comfort features are matched by heading text in the analyzer's comfort classes.
				// A list that is not loaded, a missing class, or a class without adjustments
				// yields placeholder cells.
				case MemoryFeature.VoiceIq:
				case MemoryFeature.Wind:
				case MemoryFeature.Machine:
				case MemoryFeature.TransientNoiseReduction:
					if (this.acousticAnalyzerViewModel?.ComfortClasses == null)
					{
						// Noise controls not yet loaded... fall back to fake items.
						return GetFakeMemoryItems(feature, visibleIndices.Count, "Comfort");
					}

					ComfortClassViewModel? comfortClass = this.acousticAnalyzerViewModel.ComfortClasses.FirstOrDefault(x => string.Equals(x.SoundClassText,
						this.GetFeatureHeader(feature), StringComparison.InvariantCulture));

					if (comfortClass == null || comfortClass.ComfortClassAdjustments == null)
					{
						// ComfortClassViewModel is not supported by the model. fall back to fake items (this may occur if a client explicitly sets the feature to not supported in the button config xml)
						return GetFakeMemoryItems(feature, visibleIndices.Count, "Comfort");
					}

					return this.GetMemoryItemsForComfortClassAdjustments(comfortClass, rightMemoryIndices, leftMemoryIndices, GetAdjustmentString);
				// Spatial hearing uses the formatter that checks IsEnabled, so a disabled
				// adjustment reads as indeterminate instead of showing its position text.
				case MemoryFeature.SpatialHearing:
					if (this.acousticAnalyzerViewModel?.SpatialHearingClass?.ComfortClassAdjustments == null)
					{
						// Noise controls not yet loaded... fall back to fake items.
						return GetFakeMemoryItems(feature, visibleIndices.Count, "SpatialHearing");
					}

					SpatialHearingComfortClassViewModel spatialHearingClass = this.acousticAnalyzerViewModel.SpatialHearingClass;
					// Grid-friendly form of the class text, used as the prefix for row names,
					// column names and automation labels.
					string comfortClassTitle = new StringToGridFriendlyNameConverter().Convert(spatialHearingClass.SoundClassText, typeof(string), null, System.Globalization.CultureInfo.CurrentCulture) as string;
					return this.GetMemoryItemsForAdjustments(spatialHearingClass.ComfortClassAdjustments, comfortClassTitle, rightMemoryIndices, leftMemoryIndices, GetAdjustmentStringWithEnabledCheck);
				// In sound-manager mode Music is searched in the ComfortClasses of
				// acousticAnalyzerViewModel, which the import has already replaced with the sound
				// manager. Otherwise the analyzer's own MusicClass is used.
				case MemoryFeature.Music:
					string musicAutomationPrefix = "Music";
					ComfortClassViewModel? musicClass;
					if (this._supportsSoundManager && this.SoundManagerViewModel != null)
					{
						musicAutomationPrefix = "Comfort";
						musicClass = this.acousticAnalyzerViewModel.ComfortClasses.FirstOrDefault(x => string.Equals(x.SoundClassText,
						this.GetFeatureHeader(feature), StringComparison.InvariantCulture));
					}
					else
					{
						musicClass = this.acousticAnalyzerViewModel?.MusicClass;
					}

					if (musicClass?.ComfortClassAdjustments == null)
					{
						// Noise controls not yet loaded... fall back to fake items.
						return GetFakeMemoryItems(feature, visibleIndices.Count, musicAutomationPrefix);
					}

					return this.GetMemoryItemsForAdjustments(musicClass.ComfortClassAdjustments, musicAutomationPrefix, rightMemoryIndices, leftMemoryIndices, GetAdjustmentString);
				case MemoryFeature.DirectionalityType:
					// Directionality-type cells are flagged IsDirectionalityData and use the plain
					// performance-text formatter.
					if (this.acousticAnalyzerViewModel?.DirectionalityClass?.ComfortClassAdjustments == null)
					{
						// Noise controls not yet loaded... fall back to fake items.
						return GetFakeMemoryItems(feature, visibleIndices.Count, "DirectionalityType");
					}

					return this.GetMemoryItemsForAdjustments(this.acousticAnalyzerViewModel.DirectionalityClass.ComfortClassAdjustments,
						"DirectionalityType", rightMemoryIndices, leftMemoryIndices, GetAdjustmentString, isDirectionalityData: true);
				// The per-memory adjustment list is used only when it has exactly one non-null
				// entry for each visible memory. A count mismatch or any null entry yields
				// placeholder cells.
				case MemoryFeature.DirectionalityPlus:
					if (this.acousticAnalyzerViewModel?.DirectionalityClass?.DirectionalityPlusAdjustments == null ||
						this.acousticAnalyzerViewModel.DirectionalityClass.DirectionalityPlusAdjustments.Count() != visibleIndices.Count ||
						this.acousticAnalyzerViewModel.DirectionalityClass.DirectionalityPlusAdjustments.Any(x => x == null))
					{
						return GetFakeMemoryItems(feature, visibleIndices.Count, "DirectionalityPlus");
					}

					return this.GetBoolPerSideMemoryItemsForAdjustments(this.acousticAnalyzerViewModel.DirectionalityClass.DirectionalityPlusAdjustments, "DirectionalityPlus",
						rightMemoryIndices, leftMemoryIndices, isDirectionalityData: true);

				// Same rule as DirectionalityPlus: one non-null adjustment per visible memory,
				// otherwise placeholder cells.
				case MemoryFeature.NaturalEar:
					if (this.acousticAnalyzerViewModel?.DirectionalityClass?.NaturalEarAdjustments == null ||
						this.acousticAnalyzerViewModel.DirectionalityClass.NaturalEarAdjustments.Count() != visibleIndices.Count ||
						this.acousticAnalyzerViewModel.DirectionalityClass.NaturalEarAdjustments.Any(x => x == null))
					{
						return GetFakeMemoryItems(feature, visibleIndices.Count, "NaturalEar");
					}

					return this.GetBoolPerSideMemoryItemsForAdjustments(this.acousticAnalyzerViewModel.DirectionalityClass.NaturalEarAdjustments, "NaturalEar",
						rightMemoryIndices, leftMemoryIndices, isDirectionalityData: true);
				// CROS cells show each side's mode text. Unlike SpectralIq and Tinnitus, a
				// transmitter side still counts as having a value here.
				case MemoryFeature.Cros:
					List<MemoryFeatureDataItem> crosItems = new List<MemoryFeatureDataItem>(visibleIndices.Count);
					foreach (int index in visibleIndices)
					{
						string leftStatus = this.GetCrosSideStatus(leftInstrument, index);
						string rightStatus = this.GetCrosSideStatus(rightInstrument, index);
						BinauralValuesControlViewModel model = this.CreateBinauralValuesModelForMemory("Cros" + (index + 1), rightMemoryIndices, leftMemoryIndices, index, isHeader: false);

						model.Items.Add(new BinauralValuesControlItem
						{
							ColumnName = "Cros",
							TemplateName = "StringValueTemplate",
							RightValue = rightStatus,
							LeftValue = leftStatus,
							RightValueExists = IsSideSupportedAtMemoryIndex(Side.Right, index, supportedSide),
							LeftValueExists = IsSideSupportedAtMemoryIndex(Side.Left, index, supportedSide)
						});

						crosItems.Add(new MemoryFeatureDataItem
						{
							Data = model,
							TemplateName = "BinauralValuesTemplate",
							AutomationLabel = "Cros" + (index + 1)
						});
					}

					return crosItems;
			}

			// Features with no case produce no cells, so their section shows only the header.
			return Enumerable.Empty<MemoryFeatureDataItem>();
		}

		/// <summary>
		/// Converts the class's SoundClassText to a grid-friendly prefix for row names and
		/// automation labels, then builds the cells from the class's adjustments.
		/// </summary>
		private IEnumerable<MemoryFeatureDataItem> GetMemoryItemsForComfortClassAdjustments(ComfortClassViewModel comfortClassViewModel,
			IList<int> rightMemoryIndices, IList<int> leftMemoryIndices,
			Func<PositionAdjustmentViewModel?, object?>? getAdjustmentFunction = null)
		{
			var stringToGridFriendlyNameConverter = new StringToGridFriendlyNameConverter();
			var comfortClassTitle = stringToGridFriendlyNameConverter.Convert(comfortClassViewModel.SoundClassText, typeof(string), null, System.Globalization.CultureInfo.CurrentCulture) as string;
			return this.GetMemoryItemsForAdjustments(comfortClassViewModel.ComfortClassAdjustments, comfortClassTitle, rightMemoryIndices, leftMemoryIndices, getAdjustmentFunction);
		}

		/// <summary>
		/// One bool-per-side cell per adjustment. The list position i is used as the memory index,
		/// so the list is expected in memory order starting at 0. The Exists flags here are limited
		/// by CurrentSide instead of FeatureSupportedSide.
		/// </summary>
		private IEnumerable<MemoryFeatureDataItem> GetBoolPerSideMemoryItemsForAdjustments(IEnumerable<BinauralBooleanAdjustmentCompositeViewModel> binauralBoolViewModels,
			string namePrefix, IList<int> rightMemoryIndices, IList<int> leftMemoryIndices, bool isDirectionalityData = false)
		{
			List<MemoryFeatureDataItem> boolPerSideItems = new List<MemoryFeatureDataItem>();

			SideHelper sideHelper = new SideHelper(this.CurrentSide);
			for (int i = 0; i < binauralBoolViewModels.Count(); i++)
			{
				int displayIndex = i + 1;
				BinauralBooleanAdjustmentCompositeViewModel adjustment = binauralBoolViewModels.ElementAt(i);
				var valueItem =
					new BinauralValuesControlItem
					{
						ColumnName = namePrefix,
						RightValueExists = this.IsSideSupportedAtMemoryIndex(Side.Right, i, sideHelper),
						LeftValueExists = this.IsSideSupportedAtMemoryIndex(Side.Left, i, sideHelper),
					};

				// singled sided settings not relevant in report, but we need to show something, so it falls back
				if (this.IsMemoryDisabled(i, Side.Right))
				{
					valueItem.RightTemplateName = "StringValueTemplate";
					valueItem.RightValue = DISABLED_DATA_TEXT;
				}
				else
				{
					valueItem.RightTemplateName = "BoolPerSideTemplate";
					valueItem.RightValue = GetBoolPerSideStatus(adjustment.RightAdjustment);
				}

				if (this.IsMemoryDisabled(i, Side.Left))
				{
					valueItem.LeftTemplateName = "StringValueTemplate";
					valueItem.LeftValue = DISABLED_DATA_TEXT;
				}
				else
				{
					valueItem.LeftTemplateName = "BoolPerSideTemplate";
					valueItem.LeftValue = GetBoolPerSideStatus(adjustment.LeftAdjustment);
				}

				var model = this.CreateBinauralValuesModelForMemory(namePrefix + displayIndex, rightMemoryIndices, leftMemoryIndices, i, isHeader: false);
				model.Items.Add(valueItem);

				boolPerSideItems.Add(new MemoryFeatureDataItem
				{
					Data = model,
					TemplateName = "BinauralValuesTemplate",
					IsDirectionalityData = isDirectionalityData,
					AutomationLabel = namePrefix + displayIndex
				});
			}

			return boolPerSideItems;
		}

		/// <summary>
		/// True when either side's instrument is a CrosT2 device.
		/// </summary>
		private bool IsEitherSideCrosTransmitter()
		{
			return this.Instruments.Either((fi, side) =>
				fi != null &&
				fi.Instrument != null &&
				fi.Instrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.CrosT2);
		}

		/// <summary>
		/// A side has a value at a memory when it is in the side set (FeatureSupportedSide unless a
		/// helper is passed), has an audiology instrument, and that instrument returns a memory for
		/// the index.
		/// </summary>
		private bool IsSideSupportedAtMemoryIndex(Side side, int memoryIndex, SideHelper? sideHelper = null)
		{
			sideHelper = sideHelper ?? new SideHelper(this.FeatureSupportedSide);
			if (!sideHelper.IsSideIncluded(side))
			{
				return false;
			}

			IAudiologyInstrument? instrument = this.GetAudiologyInstrument(side);
			if (instrument == null)
			{
				return false;
			}

			return instrument.GetMemory(memoryIndex) != null;
		}

		/// <summary>
		/// Same test as IsSideSupportedAtMemoryIndex, except that a CrosT2 transmitter side never
		/// has a value.
		/// </summary>
		private bool IsSideSupportedAndNotTransmitterAtMemoryIndex(Side side, int memoryIndex, SideHelper? sideHelper = null)
		{
			IAudiologyInstrument? instrument = this.GetAudiologyInstrument(side);

			if (instrument == null)
			{
				return false;
			}

			if (instrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.CrosT2)
			{
				return false;
			}

			return this.IsSideSupportedAtMemoryIndex(side, memoryIndex, sideHelper);
		}

		/// <summary>
		/// General per-memory builder for position adjustments. Row i reads viewModel[i] and treats
		/// i as the memory index. By default the formatter passes the adjustment object through
		/// unchanged, and disabled memories get disabledValue, which is "---" unless a caller
		/// supplies another value.
		/// </summary>
		private IEnumerable<MemoryFeatureDataItem> GetMemoryItemsForAdjustments(ComfortClassAdjustmentsViewModel viewModel,
			string? namePrefix, IList<int> rightMemoryIndices, IList<int> leftMemoryIndices,
			Func<PositionAdjustmentViewModel?, object?>? getAdjustmentFunc = null, object? disabledValue = null, string templateName = "StringValueTemplate",
			bool isDirectionalityData = false)
		{
			getAdjustmentFunc = getAdjustmentFunc ?? GetAdjustmentPlaceholderFunction;

			disabledValue ??= DISABLED_DATA_TEXT;

			SideHelper sideHelper = new SideHelper(this.CurrentSide);
			List<MemoryFeatureDataItem> memoryFeatureDataItems = new List<MemoryFeatureDataItem>();

			for (int i = 0; i < viewModel.Count; i++)
			{
				int displayIndex = i + 1;
				var model = this.CreateBinauralValuesModelForMemory(namePrefix + displayIndex, rightMemoryIndices, leftMemoryIndices, i, isHeader: false);
				ComfortClassAdjustmentViewModel comfortClassVM = viewModel[i];
				model.Items.Add(new BinauralValuesControlItem
				{
					ColumnName = namePrefix,
					TemplateName = templateName,
					RightValue = this.IsMemoryDisabled(i, Side.Right) ? disabledValue : getAdjustmentFunc(comfortClassVM.RightAdjustment),
					LeftValue = this.IsMemoryDisabled(i, Side.Left) ? disabledValue : getAdjustmentFunc(comfortClassVM.LeftAdjustment),
					RightValueExists = this.IsSideSupportedAtMemoryIndex(Side.Right, i, sideHelper),
					LeftValueExists = this.IsSideSupportedAtMemoryIndex(Side.Left, i, sideHelper)
				});
				memoryFeatureDataItems.Add(new MemoryFeatureDataItem
				{
					Data = model,
					TemplateName = "BinauralValuesTemplate",
					IsDirectionalityData = isDirectionalityData,
					AutomationLabel = namePrefix + displayIndex
				});
			}

			return memoryFeatureDataItems;
		}

		/// <summary>
		/// Placeholder cells used while real data is unavailable. The count matches the visible
		/// memories, so the rows stay aligned. Automation labels embed the enum's numeric value:
		/// Quiet (4) with the prefix "Comfort" gives "Comfort4.1", "Comfort4.2" and so on.
		/// </summary>
		private static IEnumerable<MemoryFeatureDataItem> GetFakeMemoryItems(MemoryFeature feature, int count, string automationLabelPrefix)
		{
			List<MemoryFeatureDataItem> items = new List<MemoryFeatureDataItem>(count);
			for (int index = 0; index < count; index++)
			{
				items.Add(new MemoryFeatureDataItem
				{
					RowName = "FakeRow",
					Data = "**",
					TemplateName = "StringValueTemplate",
					AutomationLabel = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}.{2}", automationLabelPrefix, (int)feature, index + 1)
				});
			}

			return items;
		}

		/// <summary>
		/// Nullable variant. A missing or disabled adjustment is NotSupported; an enabled
		/// adjustment with no value counts as Enabled, as does true, and false gives Disabled.
		/// </summary>
		private static BoolPerSideStatus GetBoolPerSideStatus(INullableBooleanAdjustmentViewModel? adjustment)
		{
			if (adjustment is null || !adjustment.IsEnabled)
			{
				return BoolPerSideStatus.NotSupported;
			}

			if (!adjustment.IsSelected.HasValue || adjustment.IsSelected.Value)
			{
				return BoolPerSideStatus.Enabled;
			}

			return BoolPerSideStatus.Disabled;
		}

		/// <summary>
		/// Non-nullable variant. A missing or disabled adjustment is NotSupported; otherwise
		/// IsSelected decides between Enabled and Disabled.
		/// </summary>
		private static BoolPerSideStatus GetBoolPerSideStatus(IBooleanAdjustmentViewModel? adjustment)
		{
			if (adjustment is null || !adjustment.IsEnabled)
			{
				return BoolPerSideStatus.NotSupported;
			}

			if (adjustment.IsSelected)
			{
				return BoolPerSideStatus.Enabled;
			}

			return BoolPerSideStatus.Disabled;
		}

		/// <summary>
		/// Identity formatter that hands the adjustment view model itself to the cell.
		/// </summary>
		private static object? GetAdjustmentPlaceholderFunction(PositionAdjustmentViewModel? adjustment)
		{
			return adjustment;
		}

		/// <summary>
		/// A null adjustment gives the translated "indeterminate" text. Otherwise the result is the
		/// performance text for Value truncated to an int; for example, a Value of 2.0 asks for
		/// position 2.
		/// </summary>
		private static string? GetAdjustmentString(PositionAdjustmentViewModel? adjustment)
		{
			if (adjustment == null)
			{
				return UITranslator.GetString(InspireStringEnums.InspireStringKeys.Indeterminate);
			}

			return adjustment.GetPerformanceStringForPosition((int)adjustment.Value);
		}

		/// <summary>
		/// Same as GetAdjustmentString, except that a disabled adjustment also reads as
		/// indeterminate.
		/// </summary>
		private static string? GetAdjustmentStringWithEnabledCheck(PositionAdjustmentViewModel? adjustment)
		{
			if (adjustment == null || !adjustment.IsEnabled)
			{
				return UITranslator.GetString(InspireStringEnums.InspireStringKeys.Indeterminate);
			}

			return adjustment.GetPerformanceStringForPosition((int)adjustment.Value);
		}

		/// <summary>
		/// A side's memory is disabled when the side has no instrument, when the instrument returns
		/// no memory for the index, or when the memory's Enabled flag is false.
		/// </summary>
		private bool IsMemoryDisabled(int index, Side side)
		{
			FittingInstrument? fi = this.GetInstrument(side);
			if (fi is not { Instrument: not null })
			{
				return true;
			}

			IMemory? memory = fi.Instrument.GetMemory(index);
			if (memory == null)
			{
				return true;
			}

			return !memory.Enabled;
		}

		/// <summary>
		/// Order of checks for a tinnitus cell. It returns "---" for no instrument, a disabled
		/// memory or no tinnitus feature; "indeterminate" when there is no memory controller or no
		/// stimulus; "unchecked" when the fluctuation controller is missing or fluctuation is off.
		/// Otherwise it returns the selected fluctuation option's display string.
		/// </summary>
		private string GetTinnitusSideStatus(IAudiologyInstrument? instrument, int memoryIndex)
		{
			if (instrument == null || this.IsMemoryDisabled(memoryIndex, instrument.Side))
			{
				return DISABLED_DATA_TEXT;
			}

			ITinnitusFeature? tinnitusFeature = instrument.GetFeature<ITinnitusFeature>();
			if (tinnitusFeature == null)
				return DISABLED_DATA_TEXT;

			ITinnitusMemoryController? tinnitusMemoryController = tinnitusFeature.GetMemoryController(memoryIndex);
			if (tinnitusMemoryController == null || !tinnitusMemoryController.StimulusAvailable)
				return UITranslator.GetString(InspireStringEnums.InspireStringKeys.Indeterminate);

			ITinnitusFluctuationController? fluctuationController = tinnitusFeature.GetFluctuationController(memoryIndex);
			if (fluctuationController == null || !fluctuationController.FluctuationEnabled)
				return UITranslator.GetString(InspireStringEnums.InspireStringKeys.Unchecked);

			return fluctuationController.SelectedFluctuationOption.DisplayString;
		}

		/// <summary>
		/// Reads the memory's CrosBiCrosMode adjustment: position 0 gives "off", 1 gives
		/// "transmit", 2 gives "receive", and any other position gives null. A disabled memory
		/// shows "---", and a missing memory or adjustment shows "indeterminate".
		/// </summary>
		private string? GetCrosSideStatus(IAudiologyInstrument? instrument, int memoryIndex)
		{
			if (instrument == null || this.IsMemoryDisabled(memoryIndex, instrument.Side))
			{
				return DISABLED_DATA_TEXT;
			}

			IMemory? memory = instrument.GetMemory(memoryIndex);
			if (memory == null)
			{
				return UITranslator.GetString(InspireStringEnums.InspireStringKeys.Indeterminate);
			}

			IMemoryAdjustment? crosMode = memory.Adjustments["CrosBiCrosMode"];
			if (crosMode == null)
			{
				return UITranslator.GetString(InspireStringEnums.InspireStringKeys.Indeterminate);
			}

			switch (crosMode.Position)
			{
				case 0:
					return UITranslator.GetString(InspireStringEnums.InspireStringKeys.Off);

				case 1:
					return UITranslator.GetString(InspireStringEnums.InspireStringKeys.Transmit);

				case 2:
					return UITranslator.GetString(InspireStringEnums.InspireStringKeys.Receive);
				default:
					return null;
			}
		}

		/// <summary>
		/// Enabled only when FrequencyTranslationEnabled is at position 1; any other position, such
		/// as 0 or 2, is Disabled. NotSupported covers a null instrument, missing memories or
		/// definition, no FrequencyTranslation feature, a memory index that is not visible, or a
		/// missing adjustment.
		/// </summary>
		private static BoolPerSideStatus GetSpectralIqSideStatus(IAudiologyInstrument? instrument, int memoryIndex)
		{
			if (instrument == null ||
				instrument.Memories == null ||
				instrument.Definition == null ||
				!instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.FrequencyTranslation) ||
				!instrument.Memories.ContainsVisibleMemoryIndex(memoryIndex))
			{
				return BoolPerSideStatus.NotSupported;
			}

			IMemoryAdjustment? adjust = instrument.GetMemory(memoryIndex).Adjustments["FrequencyTranslationEnabled"];

            return adjust is null
                ? BoolPerSideStatus.NotSupported
                : adjust.Position != 1 ? BoolPerSideStatus.Disabled
                : BoolPerSideStatus.Enabled;
        }

		/// <summary>
		/// Maps each sound-processing feature to an AdjustmentClassType (VoiceIq maps to SMNR) and
		/// looks that type up in the noise control view model's sound classes. It returns false,
		/// with viewModel left null, for any other feature, when the list is not loaded, or when no
		/// class of that type exists.
		/// </summary>
		private bool TryGetSoundClassForMemoryFeature(MemoryFeature feature, out SoundClassViewModel? viewModel)
		{
			AdjustmentClassType classType;
			viewModel = null;
			switch (feature)
			{
				case MemoryFeature.MonauralNoiseReduction:
					classType = AdjustmentClassType.MonauralNoiseReduction;
					break;
				case MemoryFeature.BinauralNoiseReduction:
					classType = AdjustmentClassType.BinauralNoiseReduction;
					break;
				case MemoryFeature.VoiceIq:
					classType = AdjustmentClassType.SMNR;
					break;
				case MemoryFeature.Quiet:
					classType = AdjustmentClassType.Quiet;
					break;
				case MemoryFeature.TransientNoiseReduction:
					classType = AdjustmentClassType.TransientNoiseReduction;
					break;
				case MemoryFeature.Wind:
					classType = AdjustmentClassType.Wind;
					break;
				case MemoryFeature.Machine:
					classType = AdjustmentClassType.Machine;
					break;
				case MemoryFeature.Music:
					classType = AdjustmentClassType.Music;
					break;
				default:
					return false;
			}

			if (this.noiseControlViewModel?.SoundClasses == null)
				return false;

			viewModel = this.noiseControlViewModel.SoundClasses.FirstOrDefault(x => x.ClassType == classType);
			return viewModel != null;
		}

		/// <summary>
		/// Returns items[index], first appending creator() results until the list is long enough.
		/// Example: Count 1 and index 3 → the loop runs for i = 1, 2 and 3, adding three items, so
		/// Count becomes 4. A null list returns default without creating anything, and a missing
		/// creator appends default values.
		/// </summary>
		private T GetElementAt<T>(IList<T> items, int index, Func<T>? creator = null)
		{
			if (items == null)
			{
				return default;
			}

			creator = creator ?? (() => default);
			for (int i = items.Count; i - 1 < index; i++)
			{
				items.Add(creator());
			}

			return items[index];
		}

		/// <summary>
		/// Decides whether a section is built at all. Memory environments always are.
		/// Sound-processing features need adaptive feature support and a matching sound class in
		/// noise control. DirectionalityType and DirectionalityPlus need both the analyzer's flag
		/// and this model's IsDirectionalitySupported, while NaturalEar needs only the analyzer's
		/// flag. Cros needs either side to be something other than HearingAidOnly.
		/// </summary>
		private bool IsFeatureSupported(MemoryFeature feature)
		{
			switch (feature)
			{
				case MemoryFeature.MemoryEnvironments:
					return true;
				case MemoryFeature.SpectralIq:
					return this.IsFrequencyTranslationSupported;
				case MemoryFeature.Tinnitus:
					return this.IsTinnitusSupported;
				case MemoryFeature.VoiceIq:
				case MemoryFeature.Quiet:
				case MemoryFeature.Wind:
				case MemoryFeature.Machine:
				case MemoryFeature.Music:
				case MemoryFeature.MonauralNoiseReduction:
				case MemoryFeature.BinauralNoiseReduction:
				case MemoryFeature.TransientNoiseReduction:
					if (!this.IsAdaptiveFeaturesSupported)
					{
						return false;
					}

					return this.TryGetSoundClassForMemoryFeature(feature, out _);
				case MemoryFeature.SpatialHearing:
					return this.acousticAnalyzerViewModel != null && this.acousticAnalyzerViewModel.IsSpatialHearingSupported;
				case MemoryFeature.DirectionalityType:
					return this.acousticAnalyzerViewModel != null && this.acousticAnalyzerViewModel.IsDirectionalitySupported && this.IsDirectionalitySupported;
				case MemoryFeature.DirectionalityPlus:
					return this.acousticAnalyzerViewModel != null && this.acousticAnalyzerViewModel.IsDirectionalityPlusSupported && this.IsDirectionalitySupported;
				case MemoryFeature.NaturalEar:
					return this.acousticAnalyzerViewModel != null && this.acousticAnalyzerViewModel.IsNaturalEarSupported;
				case MemoryFeature.Cros:
					return this.Instruments.Either(
						(fi, side) =>
							fi.Instrument != null && fi.Instrument.CrosBiCrosDeviceType != CrosBiCrosDeviceType.HearingAidOnly);
				default:
					return false;
			}
		}

		/// <summary>
		/// Translated section headings. For the comfort-type features the heading is the sound
		/// class's own text taken from noise control. Several headings also serve as the lookup key
		/// against SoundClassText in GetItemsForMemoryFeature.
		/// </summary>
		private string GetFeatureHeader(MemoryFeature feature)
		{
			switch (feature)
			{
				case MemoryFeature.MemoryEnvironments:
					return UITranslator.GetString(InspireStringEnums.InspireStringKeys.FittingSummaryMemory);
				case MemoryFeature.SpectralIq:
					return UITranslator.GetString(InspireStringEnums.InspireStringKeys.FittingSummarySpectralIQ_2);
				case MemoryFeature.Tinnitus:
					return UITranslator.GetString(InspireStringEnums.InspireStringKeys.FittingSummaryTinnitus_2);
				case MemoryFeature.MonauralNoiseReduction:
					return UITranslator.GetString(InspireStringEnums.InspireStringKeys.FittingSummaryMonauralNoiseReduction);
				case MemoryFeature.BinauralNoiseReduction:
					return UITranslator.GetString(InspireStringEnums.InspireStringKeys.FittingSummaryBinauralNoiseReduction);
				case MemoryFeature.VoiceIq:
				case MemoryFeature.Quiet:
				case MemoryFeature.Wind:
				case MemoryFeature.Machine:
				case MemoryFeature.Music:
				case MemoryFeature.TransientNoiseReduction:
					return this.GetAcousticAnalyzerFeatureHeader(feature);
				case MemoryFeature.DirectionalityType:
					return UITranslator.GetString(InspireStringEnums.InspireStringKeys.DirectionalityType);
				case MemoryFeature.DirectionalityPlus:
					return UITranslator.GetString(InspireStringEnums.InspireStringKeys.DirectionalityPlus);
				case MemoryFeature.NaturalEar:
					return UITranslator.GetString(InspireStringEnums.InspireStringKeys.NaturalEar);
				case MemoryFeature.Cros:
					return UITranslator.GetString(InspireStringEnums.InspireStringKeys.FittingSummaryCROS);
				case MemoryFeature.SpatialHearing:
					return UITranslator.GetString(InspireStringEnums.InspireStringKeys.SpatialHearingSoundClass);
				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// Empty string when no sound class exists for the feature; otherwise the class's display
		/// text.
		/// </summary>
		private string GetAcousticAnalyzerFeatureHeader(MemoryFeature feature)
		{
			if (!this.TryGetSoundClassForMemoryFeature(feature, out var viewModel))
			{
				return string.Empty;
			}

			return viewModel.SoundClassText;
		}

		/// <summary>
		/// Checks Has on each side's instrument; a side without an instrument counts as false.
		/// </summary>
		private bool IsAudiologyFeatureSupported(AudiologyFeature feature)
		{
			return this.Instruments.Either((fi, side) => fi.Instrument?.Has(feature) == true);
		}

		/// <summary>
		/// Adds the fitting formula to the star-normal memory's name, formatted with
		/// MemoryDescriptionTemplate. Other memories, and any case where the formula list has no
		/// entry, show the plain environment text.
		/// </summary>
		private string GetMemoryDisplayText(FittingInstrument fi, int memoryIndex)
		{
			var memoryText = this.GetEnvironmentText(fi, memoryIndex);
			if (fi.Instrument is not null && memoryIndex != fi.GetStarNormalMemory().MemoryIndex)
			{
				return memoryText;
			}

			var ff = FittingFormulaListManager.Instance.GetFittingFormulaItem(fi.ModelAndTargetParameters.FittingFormula);
			if (ff == null)
			{
				return memoryText;
			}

			return string.Format(System.Globalization.CultureInfo.CurrentCulture,
				UITranslator.GetString(InspireStringEnums.InspireStringKeys.MemoryDescriptionTemplate),
				memoryText,
				ff.ToString());
		}

		/// <summary>
		/// Empty text when the side is not shown, "not supported" when the index is not among its
		/// visible memories, and otherwise the memory's current environment name.
		/// </summary>
		private string GetEnvironmentText(FittingInstrument fi, int memoryIndex)
		{
			if (!this.ShouldShowSummary(fi))
				return string.Empty;

			if (!fi.Instrument.Memories.ContainsVisibleMemoryIndex(memoryIndex))
				return GetNAString();

			return fi.Instrument.GetMemory(memoryIndex).CurrentEnvironmentName;
		}

		/// <summary>
		/// The fitting formula appears only in the memory-names section, so only that section is
		/// rebuilt.
		/// </summary>
		private void ModelAndTargetParameters_FittingFormulaChanged(object? sender, EventArgs e)
		{
			this.RefreshMemoryFeature(MemoryFeature.MemoryEnvironments);
		}

		/// <summary>
		/// A change to any memory's environment rebuilds every memory section.
		/// </summary>
		private void memory_MemoryEnvironmentChanged(IMemory memory, MemoryEnvironment newEnvironment, MemoryEnvironment oldEnvironment)
		{
			this.RefreshMemoryFeatures();
		}

		/// <summary>
		/// Grid content: groups of rows, where each row is a header cell followed by per-memory
		/// cells. It is created on the first section refresh and changed in place afterwards.
		/// </summary>
		public MemoryFeatureData? MemoryFeatureData { get; private set; }

		/// <summary>
		/// Rebuilds the status rows from scratch. For each strategy, the right instrument is
		/// preferred over the left as the source of the name and tooltip, and only sides that pass
		/// ShouldShowSummary are considered. A strategy that neither shown side supports gets no
		/// row. Editable adjustment view models are created only outside report mode.
		/// </summary>
		private void RefreshStatuses()
		{
			// The old rows release their adjustments before the collection is replaced.
			this.DisposeStatuses();

			this.Statuses = new ObservableCollection<StatusViewModel>();

			FittingInstrument?[] instruments = new[] { this._RightFI, this._LeftFI };

			foreach (IFeatureStatus feature in this._FeatureStatuses)
			{
				FittingInstrument? primaryFI = instruments.Where(this.ShouldShowSummary).FirstOrDefault(fi => feature.IsSupportedBy(fi.Instrument));
				if (primaryFI != null)
				{
					StatusViewModel model =
						new StatusViewModel
						{
							CurrentSide = this.CurrentSide,
							StatusName = feature.GetName(primaryFI.Instrument),
							StatusToolTip = string.Format(System.Globalization.CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys.FittingSummaryAdvanceSoundACL), feature.GetName(primaryFI.Instrument))
						};

					// Report mode shows text only, so no adjustment view models are created there.
					if (!this.IsReport)
					{
						MonauralAdjustmentViewModel leftAdjustment = feature.GetAdjustment(this._LeftFI, this.CurrentSide);
						MonauralAdjustmentViewModel rightAdjustment = feature.GetAdjustment(this._RightFI, this.CurrentSide);
						model.AddAdjustment(leftAdjustment);
						model.AddAdjustment(rightAdjustment);
						// The two adjustments are cross-linked only when the current side is not a
						// single side.
						if (!this.CurrentSide.IsSingleSide())
						{
							this.LinkAdjustments(leftAdjustment, rightAdjustment);
						}
					}

					model.LeftStatus = this.GetFeatureStatus(this._LeftFI, feature);
					model.RightStatus = this.GetFeatureStatus(this._RightFI, feature);

					var stringToGridFriendlyNameConverter = new StringToGridFriendlyNameConverter();
					model.BinauralValues = this.CreateBinauralValuesModel("Status" + stringToGridFriendlyNameConverter.Convert(model.StatusName, typeof(string), null, System.Globalization.CultureInfo.CurrentCulture));

					object? rightValue = model.RightStatus;
					object? leftValue = model.LeftStatus;
					string templateName = "StringValueTemplate";
					// When the row reports that its adjustments are supported, the cells show the
					// adjustment view models with AdjustmentTemplate instead of the status text.
					if (model.AdjustmentSupport == AdjustmentSupport.Supported)
					{
						rightValue = model.RightAdjustment;
						leftValue = model.LeftAdjustment;
						templateName = "AdjustmentTemplate";
					}

					// A side that does not support the feature shows "not supported" in a plain
					// string template, whatever template the row otherwise uses.
					bool rightSupported = feature.IsSupportedBy(this._RightFI.Instrument);
					bool leftSupported = feature.IsSupportedBy(this._LeftFI.Instrument);
					string notSupportedString = GetNAString();
					var supportedSideHelper = new SideHelper(this.FeatureSupportedSide);
					model.BinauralValues.Items.Add(new BinauralValuesControlItem
					{
						ColumnName = "StatusValues",
						RightValue = rightSupported ? rightValue : notSupportedString,
						LeftValue = leftSupported ? leftValue : notSupportedString,
						RightTemplateName = rightSupported ? templateName : "StringValueTemplate",
						LeftTemplateName = leftSupported ? templateName : "StringValueTemplate",
						RightValueExists = supportedSideHelper.IsSideIncluded(Side.Right),
						LeftValueExists = supportedSideHelper.IsSideIncluded(Side.Left)
					});

					model.NavigationCommand = null; //Allow null command to be passed to AdvanceSoundPanel
					// Only set the command if at least one of the instruments is both supported and "real" instead of simulated.
					bool areBothSidesSimulated = instruments.All(fi => fi.Source != FittingInstrumentSource.Real);
					// A navigation command is attached only when some instrument is active and
					// supports the feature; otherwise the row keeps the null command.
					// areBothSidesSimulated is true when neither instrument's Source is Real.
					if (instruments.Any(fi => this.IsInstrumentActive(fi) && feature.IsSupportedBy(fi.Instrument)))
					{
						model.NavigationCommand = feature.GetNavigationCommand(this, areBothSidesSimulated);
					}

					this.Statuses.Add(model);
				}
			}

			this.RaisePropertyChanged(() => this.Statuses);
		}

		/// <summary>
		/// Null for a side without an instrument, "not supported" when the strategy rejects the
		/// instrument, and otherwise the strategy's status text.
		/// </summary>
		private string GetFeatureStatus(FittingInstrument fi, IFeatureStatus feature)
		{
			if (fi.Instrument is null)
			{
				return null;
			}

			if (!feature.IsSupportedBy(fi.Instrument))
			{
				return GetNAString();
			}

			return feature.GetStatus(fi);
		}

		/// <summary>
		/// A change reported by any bound strategy rebuilds both the statuses and the indicators.
		/// </summary>
		private void FeatureStatus_Changed(object? sender, System.EventArgs e)
		{
			this.RefreshStatuses();
			this.RefreshIndicators();
		}

		/// <summary>
		/// Replaced, not changed in place, by every RefreshStatuses call, and null until the first
		/// rebuild.
		/// </summary>
		public ObservableCollection<StatusViewModel> Statuses { get; set; }

		/// <summary>
		/// Cross-links two monaural adjustments so that each refers to its other side. This happens
		/// only when CurrentSide is Both and both objects are MonauralAdjustmentViewModel;
		/// otherwise any existing link is cleared on whichever object is a monaural adjustment.
		/// </summary>
		private void LinkAdjustments(MonauralObjectViewModel rightObject, MonauralObjectViewModel leftObject)
		{
			MonauralAdjustmentViewModel? rightAdjustment = rightObject as MonauralAdjustmentViewModel;
			MonauralAdjustmentViewModel? leftAdjustment = leftObject as MonauralAdjustmentViewModel;
			if (rightAdjustment != null && leftAdjustment != null && this.CurrentSide == Side.Both)
			{
				rightAdjustment.OtherSideAdjustment = leftAdjustment;
				leftAdjustment.OtherSideAdjustment = rightAdjustment;
				return;
			}

			if (rightAdjustment != null)
			{
				rightAdjustment.OtherSideAdjustment = null;
			}

			if (leftAdjustment != null)
			{
				leftAdjustment.OtherSideAdjustment = null;
			}
		}

		/// <summary>
		/// Optional command run after the remote programming, fall management and OCL Plus
		/// navigations, provided it is set and can execute.
		/// </summary>
		public ICommand ResetSideAfterNavigationCommand { get; set; }

		public ICommand ResetDataLogCommand => this.resetDataLogViewModel.Command;

		public ICommand SaveCommand { get; set; }

		public ICommand PrintCommand { get; set; }

		/// <summary>
		/// Reads the UI configuration every time the property is read; nothing is cached.
		/// </summary>
		public bool IsPrintAvailable => UIConfigurationManager.SupportsUIConfigurationFeature(UIConfigurationFeature.Printing);

		public ICommand ShowGraphsCommand { get; set; }

		/// <summary>
		/// Status for CROS/BiCROS fittings, supported for every device type except HearingAidOnly.
		/// Its bind methods are empty, so its text changes only when statuses are rebuilt for some
		/// other reason.
		/// </summary>
		private sealed class CrosStatus : IFeatureStatus
		{
			public void Dispose()
			{
			}

			public bool IsSupportedBy(IAudiologyInstrument ai)
			{
				return ai != null && ai.CrosBiCrosDeviceType != CrosBiCrosDeviceType.HearingAidOnly;
			}

			public string GetName(IAudiologyInstrument ai)
			{
				return UITranslator.GetString(InspireStringEnums.InspireStringKeys.FittingSummaryCROS);
			}

			/// <summary>
			/// Maps the device type to text. BiCrosT2 and CrosT2 have their own texts;
			/// HearingAidOnly maps to "off" but is already excluded by IsSupportedBy; any other
			/// type gives null.
			/// </summary>
			public string GetStatus(FittingInstrument fi)
			{
				switch (fi.Instrument.CrosBiCrosDeviceType)
				{
					case CrosBiCrosDeviceType.HearingAidOnly:
						return UITranslator.GetString(InspireStringEnums.InspireStringKeys.Off);
					case CrosBiCrosDeviceType.BiCrosT2:
						return UITranslator.GetString(InspireStringEnums.InspireStringKeys.FittingSummaryCROSBiCROS);
					case CrosBiCrosDeviceType.CrosT2:
						return UITranslator.GetString(InspireStringEnums.InspireStringKeys.FittingSummaryTxOnlySideType);
				}

				return null;
			}

			public void BindToStatusChanged(FittingInstrument fi, EventHandler eventHandler)
			{
			}

			public void UnBindFromStatusChanged(FittingInstrument fi, EventHandler eventHandler)
			{
			}

			public ICommand GetNavigationCommand(FittingSummaryViewModel parentViewModel, bool areBothSidesSimulated)
			{
				return parentViewModel.GetNavigationCommand(commands => commands.NavigateToCros);
			}

			public MonauralAdjustmentViewModel GetAdjustment(FittingInstrument fi, Side currentSide)
			{
				return null;
			}
		}

		/// <summary>
		/// Feedback cancellation status, gated by BirthDateManager.IsFBCInitializationSupported and
		/// by either feedback cancellation feature. Both the status and its change event come from
		/// memory 0.
		/// </summary>
		private sealed class FeedbackCancellationStatus : IFeatureStatus
		{
			public bool IsSupportedBy(IAudiologyInstrument ai)
			{
				return BirthDateManager.IsFBCInitializationSupported && ai != null && (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.FeedbackCancellation) || ai.Definition.SupportsAudiologyFeature(AudiologyFeature.AutoFeedbackCancellation));
			}

			public string GetName(IAudiologyInstrument ai)
			{
				return ai.GetTranslatedSynonym(Synonyms.AFI);
			}

			public string GetStatus(FittingInstrument fi)
			{
				// AFI status is only acquired from one memory, no need to check all memories.
				FeedbackCancellationState state = fi.Instrument.GetMemory(0).FeedbackCancellationState;
				string status;
				// On gives "active", Off gives "disabled", and any other state gives the AFI
				// prompt text.
				switch (state)
				{
					case FeedbackCancellationState.On:
						status = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Activebase);
						break;
					case FeedbackCancellationState.Off:
						status = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Disabled);
						break;
					default:
						status = UITranslator.GetString(InspireStringEnums.InspireStringKeys.FittingSummaryFeedbackCancellationAFI);
						break;
				}

				return status;
			}

			public void BindToStatusChanged(FittingInstrument fi, EventHandler eventHandler)
			{
				fi.Instrument.GetMemory(0).FeedbackCancellationStateChanged += eventHandler;
			}

			public void UnBindFromStatusChanged(FittingInstrument fi, EventHandler eventHandler)
			{
				fi.Instrument.GetMemory(0).FeedbackCancellationStateChanged -= eventHandler;
			}

			/// <summary>
			/// Navigates through the AFI child view model's launch command instead of page
			/// navigation.
			/// </summary>
			public ICommand GetNavigationCommand(FittingSummaryViewModel parentViewModel, bool bothSidesAreSimulated)
			{
				return parentViewModel.afiViewModel.LaunchAFICommand;
			}

			public MonauralAdjustmentViewModel GetAdjustment(FittingInstrument fi, Side currentSide)
			{
				return null;
			}

			public void Dispose()
			{
			}
		}

		/// <summary>
		/// Self check status for instruments with SelfDiagnostics. The side's self diagnosis
		/// manager supplies both the indicator text and the change event.
		/// </summary>
		private sealed class SelfCheckStatus : IFeatureStatus
		{
			public bool IsSupportedBy(IAudiologyInstrument ai)
			{
				return BirthDateManager.IsSelfCheckSupported && ai != null && ai.Definition.SupportsAudiologyFeature(AudiologyFeature.SelfDiagnostics);
			}

			public string GetName(IAudiologyInstrument ai)
			{
				return UITranslator.GetString(InspireStringEnums.InspireStringKeys.SelfCheck);
			}

			public string GetStatus(FittingInstrument fi)
			{
				return fi.SelfDiagnosisSideManager.GetSelfDiagnosisStatus(false, null).indicatorText;
			}

			public void BindToStatusChanged(FittingInstrument fi, EventHandler eventHandler)
			{
				fi.SelfDiagnosisSideManager.StatusChanged += eventHandler;
			}

			public void UnBindFromStatusChanged(FittingInstrument fi, EventHandler eventHandler)
			{
				fi.SelfDiagnosisSideManager.StatusChanged -= eventHandler;
			}

			public ICommand GetNavigationCommand(FittingSummaryViewModel parentViewModel, bool bothSidesAreSimulated)
			{
				return parentViewModel.selfCheckViewModel.LaunchSelfCheckCommand;
			}

			public MonauralAdjustmentViewModel GetAdjustment(FittingInstrument fi, Side currentSide)
			{
				return null;
			}

			public void Dispose()
			{
			}
		}

		/// <summary>
		/// Self check status for instruments that have SelfCheck2 or FactorySelfCheck. It shares
		/// its name and status source with SelfCheckStatus but navigates to the patient-tools self
		/// check page.
		/// </summary>
		private sealed class SelfCheck2Status : IFeatureStatus
		{
			public bool IsSupportedBy(IAudiologyInstrument ai)
			{
				return BirthDateManager.IsSelfCheckSupported &&
				       ai != null &&
				       (ai.Has(AudiologyFeature.SelfCheck2) ||
				        ai.Has(AudiologyFeature.FactorySelfCheck));
			}

			public string GetName(IAudiologyInstrument ai)
			{
				return UITranslator.GetString(InspireStringEnums.InspireStringKeys.SelfCheck);
			}

			public string GetStatus(FittingInstrument fi)
			{
				return fi.SelfDiagnosisSideManager.GetSelfDiagnosisStatus(false, null).indicatorText;
			}

			public void BindToStatusChanged(FittingInstrument fi, EventHandler eventHandler)
			{
				fi.SelfDiagnosisSideManager.StatusChanged += eventHandler;
			}

			public void UnBindFromStatusChanged(FittingInstrument fi, EventHandler eventHandler)
			{
				fi.SelfDiagnosisSideManager.StatusChanged -= eventHandler;
			}

			public ICommand GetNavigationCommand(FittingSummaryViewModel parentViewModel, bool bothSidesAreSimulated)
			{
				return parentViewModel.GetNavigationCommand(commands => commands.NavigateToPatientToolsSelfCheck);
			}

			public MonauralAdjustmentViewModel GetAdjustment(FittingInstrument fi, Side currentSide)
			{
				return null;
			}

			public void Dispose()
			{
			}
		}

		/// <summary>
		/// Self learning status driven by the SelfLearningEnable adjustment: position 0 gives
		/// "off"; any other position gives "active" or "idle", depending on SelfLearningApplied.
		/// </summary>
		private sealed class SelfLearningStatus : AdjustmentPositionChangeFeatureStatusBase, IFeatureStatus
		{
			public bool IsSupportedBy(IAudiologyInstrument ai)
			{
				return (ai != null) && ai.Definition.SupportsAudiologyFeature(AudiologyFeature.SelfLearning);
			}

			public string GetName(IAudiologyInstrument ai)
			{
				return UITranslator.GetString(InspireStringEnums.InspireStringKeys.SelfLearning);
			}

			public string GetStatus(FittingInstrument fi)
			{
				fi.SelfLearningApplied(); // If transaction was canceled, this will refresh back to Active or Idle
				if (fi.GetAdjustment("SelfLearningEnable").Position == 0)
				{
					return UITranslator.GetString(InspireStringEnums.InspireStringKeys.Sl_Off);
				}
				else
				{
					if (!(fi.SelfLearningApplied()))
					{
						return UITranslator.GetString(InspireStringEnums.InspireStringKeys.Sl_Idle);
					}

					return UITranslator.GetString(InspireStringEnums.InspireStringKeys.Sl_Active);
				}
			}

			public void BindToStatusChanged(FittingInstrument fi, EventHandler eventHandler)
			{
				// The callback must be stored before subscribing, because PositionChangeAttempted
				// invokes it.
				this.SetCallback(eventHandler);
				fi.GetAdjustment("SelfLearningEnable").PositionChangeAttempted += this.PositionChangeAttempted;
			}

			public void UnBindFromStatusChanged(FittingInstrument fi, System.EventHandler eventHandler)
			{
				fi.GetAdjustment("SelfLearningEnable").PositionChangeAttempted -= this.PositionChangeAttempted;
			}

			public ICommand GetNavigationCommand(FittingSummaryViewModel parentViewModel, bool bothSidesAreSimulated)
			{
				return parentViewModel.NavigateToSelfLearningDialog;
			}

			public MonauralAdjustmentViewModel GetAdjustment(FittingInstrument fi, Side currentSide)
			{
				return null;
			}

			public void Dispose()
			{
			}
		}

		/// <summary>
		/// Experience level row. For an instrument with ExperienceManager and auto acclimatization
		/// on, the row is hidden and AutoAcclimatizationStatus takes over. In every other case
		/// support comes only from BirthDateManager.IsExperienceManagerSupported.
		/// </summary>
		private sealed class ExperienceLevelStatus : AdjustmentPositionChangeFeatureStatusBase, IFeatureStatus
		{
			public bool IsSupportedBy(IAudiologyInstrument ai)
			{
				if (ai != null &&
					ai.Definition.SupportsAudiologyFeature(AudiologyFeature.ExperienceManager) &&
					ai.GetFeature<IAutoAcclimatizationFeature>().IsAutoAcclimatizationOn)
				{
					return false;
				}

				return BirthDateManager.IsExperienceManagerSupported();
			}

			public string GetName(IAudiologyInstrument ai)
			{
				return UITranslator.GetString(InspireStringEnums.InspireStringKeys.ExperienceLevel);
			}

			/// <summary>
			/// Empty text while auto acclimatization is on; otherwise the level text, with the
			/// requirement level rewritten.
			/// </summary>
			public string GetStatus(FittingInstrument fi)
			{
				var feature = fi.Instrument.GetFeature<IAutoAcclimatizationFeature>();
				if (feature != null && feature.IsAutoAcclimatizationOn)
				{
					return string.Empty;
				}

				return MapPerformanceStringToRequirementString(fi.Instrument);
			}

			public void BindToStatusChanged(FittingInstrument fi, EventHandler eventHandler)
			{
				this.SetCallback(eventHandler);
				fi.Instrument.Adjustments["ExperienceManagerLevel"].PositionChangeAttempted += this.PositionChangeAttempted;
			}

			public void UnBindFromStatusChanged(FittingInstrument fi, EventHandler eventHandler)
			{
				fi.Instrument.Adjustments["ExperienceManagerLevel"].PositionChangeAttempted -= this.PositionChangeAttempted;
			}

			public ICommand GetNavigationCommand(FittingSummaryViewModel parentViewModel, bool bothSidesAreSimulated)
			{
				return parentViewModel.GetNavigationCommand(nav => nav.NavigateToExperienceManager);
			}

			public MonauralAdjustmentViewModel GetAdjustment(FittingInstrument fi, Side currentSide)
			{
				return null;
			}

			public void Dispose()
			{
			}

			/// <summary>
			/// Shows "required" for models that report "moderate" when the requirement depends on the number of memories.
			/// </summary>
			private static string MapPerformanceStringToRequirementString(IAudiologyInstrument instrument)
			{
				IInstrumentAdjustment adjust = instrument.Adjustments["ExperienceManagerLevel"];

				// The requirement level is position 5 on five-level experience managers and
				// position 3 otherwise. For example, position 3 on a three-level device shows
				// "required" instead of its performance string, and position 2 shows the
				// performance string.
				int requirementIndex = instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.FiveLevelExperienceManager) ? 5 : 3;
				if (adjust.Position == requirementIndex)
				{
					return UITranslator.GetString(InspireStringEnums.InspireStringKeys.StatusValueRequired);
				}
				else
				{
					return adjust.PerformanceString;
				}
			}
		}

        /// <summary>
        /// Auto acclimatization row. It is shown only when both the definition and BirthDateManager
        /// support ExperienceManager and auto acclimatization is on, so for any instrument at most
        /// one of this and ExperienceLevelStatus is supported. It listens to the same
        /// ExperienceManagerLevel adjustment.
        /// </summary>
        private sealed class AutoAcclimatizationStatus : AdjustmentPositionChangeFeatureStatusBase, IFeatureStatus
        {
            public bool IsSupportedBy(IAudiologyInstrument ai)
            {
                if (ai == null || !ai.Definition.SupportsAudiologyFeature(AudiologyFeature.ExperienceManager) || !BirthDateManager.IsExperienceManagerSupported())
                {
                    return false;
                }

                return ai.GetFeature<IAutoAcclimatizationFeature>().IsAutoAcclimatizationOn;
            }

            public string GetName(IAudiologyInstrument ai)
            {
                return UITranslator.GetString(InspireStringEnums.InspireStringKeys.AutoAcclimatization);
            }

            public string GetStatus(FittingInstrument fi)
            {
                var feature = fi.Instrument.GetFeature<IAutoAcclimatizationFeature>();
                // Empty when the feature is absent or IsAutoAcclimatizationOff is true; otherwise
                // the feature's translated current state.
                if (feature == null || feature.IsAutoAcclimatizationOff == true)
                {
                    return string.Empty;
                }

                return feature.TranslatedCurrentAutoAcclimatizationState;
            }

            public void BindToStatusChanged(FittingInstrument fi, EventHandler eventHandler)
            {
                this.SetCallback(eventHandler);
                fi.Instrument.Adjustments["ExperienceManagerLevel"].PositionChangeAttempted += this.PositionChangeAttempted;
            }

            public void UnBindFromStatusChanged(FittingInstrument fi, EventHandler eventHandler)
            {
                fi.Instrument.Adjustments["ExperienceManagerLevel"].PositionChangeAttempted -= this.PositionChangeAttempted;
            }

            public ICommand GetNavigationCommand(FittingSummaryViewModel parentViewModel, bool bothSidesAreSimulated)
            {
                return parentViewModel.GetNavigationCommand(nav => nav.NavigateToExperienceManager);
            }

            public MonauralAdjustmentViewModel GetAdjustment(FittingInstrument fi, Side currentSide)
            {
                return null;
            }

            public void Dispose()
            {
            }
        }

        /// <summary>
        /// Button model for remote (T2 on demand) programming, built from both fitting instruments.
        /// A side supports it when its DTMFRemoteProgrammingEnable adjustment exists. The
        /// constructor fills the tooltip model once.
        /// </summary>
        public class T2ButtonViewModel : INotifyPropertyChanged
		{
			private readonly FittingInstrument _LeftFI;
			private readonly FittingInstrument _RightFI;
			private readonly Side CurrentSide;

			public T2ButtonViewModel(Side currentSide, FittingInstrument leftFI, FittingInstrument rightFI, ICommand navigationCommand)
			{
				this._LeftFI = leftFI;
				this._RightFI = rightFI;
				this.CurrentSide = currentSide;
				this.NavigationCommand = navigationCommand;

				this.RefreshRemoteProgrammingToolTip();
			}

			/// <summary>
			/// True when at least one side has the enable adjustment.
			/// </summary>
			public bool IsT2OnDemandAvailable => (this.T2OnDemandSupportedSide != Side.None);

			public BinaryT2Mode ToolTipT2OnDemandModeText { get; private set; }

			/// <summary>
			/// Recomputed on every read. A side flag is added for each instrument that returns a
			/// DTMFRemoteProgrammingEnable adjustment; only the right gives Side.Right, and neither
			/// gives Side.None.
			/// </summary>
			public Side T2OnDemandSupportedSide
			{
				get
				{
					var side = Side.None;
					var t2OnDemandEnableAdjustment = new GenericPair<IAdjustment>(this._LeftFI.GetAdjustment("DTMFRemoteProgrammingEnable"),
						this._RightFI.GetAdjustment("DTMFRemoteProgrammingEnable"));

					if (t2OnDemandEnableAdjustment.GetValue(Side.Left) != null)
					{
						side = side.AddSide(Side.Left);
					}

					if (t2OnDemandEnableAdjustment.GetValue(Side.Right) != null)
					{
						side = side.AddSide(Side.Right);
					}

					return side;
				}
			}

			public ICommand NavigationCommand
			{
				get;
				set;
			}

			/// <summary>
			/// Position 0 gives "inactive"; any other position gives "active".
			/// </summary>
			private static string GetEnabledDisabled(int position)
			{
				if (position == 0)
				{
					return UITranslator.GetString(InspireStringEnums.InspireStringKeys.Inactive);
				}

				return UITranslator.GetString(InspireStringEnums.InspireStringKeys.Active);
			}

			/// <summary>
			/// Walks the single sides of CurrentSide and writes each supported side's active or
			/// inactive text into leftModel, which is then published as ToolTipT2OnDemandModeText.
			/// </summary>
			private void RefreshRemoteProgrammingToolTip()
			{
				var rightModel = new BinaryT2Mode { CurrentSide = this.CurrentSide };
				var leftModel = new BinaryT2Mode { CurrentSide = this.CurrentSide };
				foreach (var side in this.CurrentSide.GetSingleSideIterator())
				{
					if (this.T2OnDemandSupportedSide.IsSideIncluded(side))
					{
						if (side == Side.Right)
						{
							leftModel.RightMode = GetEnabledDisabled(
								this._RightFI.Instrument.Adjustments["DTMFRemoteProgrammingEnable"].Position);
						}

						if (side == Side.Left)
						{
							leftModel.LeftMode = GetEnabledDisabled(
								this._LeftFI.Instrument.Adjustments["DTMFRemoteProgrammingEnable"].Position);
						}
					}
					else
					{
						rightModel.LeftMode = null;
					}
				}

				this.ToolTipT2OnDemandModeText = leftModel;
			}

			public event PropertyChangedEventHandler PropertyChanged;
		}

		/// <summary>
		/// Shared plumbing for strategies driven by adjustment events. BindToStatusChanged stores
		/// the view model's handler with SetCallback and subscribes these forwarding methods, which
		/// raise the handler with the strategy as sender. An instance holds one callback, so a
		/// strategy bound for both sides reports both through the same handler, and an event that
		/// arrives before SetCallback would invoke a null delegate.
		/// </summary>
		private abstract class AdjustmentPositionChangeFeatureStatusBase
		{
			private System.EventHandler callback;

			protected void SetCallback(System.EventHandler eventHandler)
			{
				this.callback = eventHandler;
			}

			protected void PositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
			{
				this.callback(this, new EventArgs());
			}

			protected void PerformanceStringChanged(object? sender, System.EventArgs e)
			{
				this.callback(this, new EventArgs());
			}
		}

		/// <summary>
		/// Contract for one status row. IsSupportedBy filters sides and picks the primary
		/// instrument; GetName and GetStatus supply text; Bind and UnBind must be called in pairs
		/// for each instrument. GetNavigationCommand may return null for rows without a target, and
		/// GetAdjustment returns null when the row has no editable value.
		/// </summary>
		private interface IFeatureStatus : System.IDisposable
		{
			bool IsSupportedBy(IAudiologyInstrument ai);

			string GetName(IAudiologyInstrument ai);
			string GetStatus(FittingInstrument fi);
			void BindToStatusChanged(FittingInstrument fi, System.EventHandler eventHandler);
			void UnBindFromStatusChanged(FittingInstrument fi, System.EventHandler eventHandler);
			ICommand GetNavigationCommand(FittingSummaryViewModel parentViewModel, bool areBothSidesSimulated);
			MonauralAdjustmentViewModel GetAdjustment(FittingInstrument fi, Side currentSide);
		}

		/// <summary>
		/// Tooltip model that holds each side's mode text. BinaryMode mirrors whichever side was
		/// most recently set to a new value. IsBinaryModeAvailable is true when both sides carry
		/// the same text, for example both "active", or both null.
		/// </summary>
		public class BinaryT2Mode
		{
			public string BinaryMode { get; set; }

			private string _rightMode;

			public string RightMode
			{
				get { return this._rightMode; }
				set
				{
					if (this._rightMode != value)
					{
						this._rightMode = value;
						this.BinaryMode = this._rightMode;
					}
				}
			}

			private string _leftMode;

			public string LeftMode
			{
				get { return this._leftMode; }
				set
				{
					if (this._leftMode != value)
					{
						this._leftMode = value;
						this.BinaryMode = this._leftMode;
					}
				}
			}

			public Side CurrentSide { get; set; }

			public bool IsBinaryModeAvailable { get { return this.RightMode == this.LeftMode; } }

			public bool IsRightModeAvailable { get { return !string.IsNullOrEmpty(this.RightMode); } }

			public bool IsLeftModeAvailable { get { return !string.IsNullOrEmpty(this.LeftMode); } }
		}

		/// <summary>
		/// Remote programming (T2 on demand) status. When DTMFRemoteProgrammingEnable is ACTIVE,
		/// the status is "#" followed by both start-session key texts; keys "1" and "2" give "#12".
		/// Otherwise it shows "unchecked".
		/// </summary>
		private sealed class RemoteProgrammingStatus : AdjustmentPositionChangeFeatureStatusBase, IFeatureStatus
		{
			public bool IsSupportedBy(IAudiologyInstrument ai)
			{
				return ai != null && ai.Definition.SupportsAudiologyFeature(AudiologyFeature.RemoteProgramming);
			}

			public string GetName(IAudiologyInstrument ai)
			{
				return UITranslator.GetString(InspireStringEnums.InspireStringKeys.T2OnDemand);
			}

			public string GetStatus(FittingInstrument fi)
			{
				if (!this.IsSupportedBy(fi.Instrument))
				{
					return UITranslator.GetString(InspireStringEnums.InspireStringKeys.Notsupported);
				}

				if (fi.Instrument.Adjustments["DTMFRemoteProgrammingEnable"].Position == IPositionAdjustmentExtensions.ACTIVE)
				{
					return "#" + fi.Instrument.Adjustments["DTMFRemoteProgrammingStartSessionFirstKey"].PerformanceString +
						fi.Instrument.Adjustments["DTMFRemoteProgrammingStartSessionSecondKey"].PerformanceString;
				}

				return UITranslator.GetString(InspireStringEnums.InspireStringKeys.Unchecked);
			}

			/// <summary>
			/// The key adjustments are watched both for position changes and for performance text
			/// changes, because the status shows their text.
			/// </summary>
			public void BindToStatusChanged(FittingInstrument fi, EventHandler eventHandler)
			{
				this.SetCallback(eventHandler);
				fi.Instrument.Adjustments["DTMFRemoteProgrammingEnable"].PositionChangeAttempted += this.PositionChangeAttempted;
				fi.Instrument.Adjustments["DTMFRemoteProgrammingStartSessionFirstKey"].PositionChangeAttempted += this.PositionChangeAttempted;
				fi.Instrument.Adjustments["DTMFRemoteProgrammingStartSessionFirstKey"].PerformanceStringChanged += this.PerformanceStringChanged;
				fi.Instrument.Adjustments["DTMFRemoteProgrammingStartSessionSecondKey"].PositionChangeAttempted += this.PositionChangeAttempted;
				fi.Instrument.Adjustments["DTMFRemoteProgrammingStartSessionSecondKey"].PerformanceStringChanged += this.PerformanceStringChanged;
			}

			public void UnBindFromStatusChanged(FittingInstrument fi, System.EventHandler eventHandler)
			{
				fi.Instrument.Adjustments["DTMFRemoteProgrammingEnable"].PositionChangeAttempted -= this.PositionChangeAttempted;
				fi.Instrument.Adjustments["DTMFRemoteProgrammingStartSessionFirstKey"].PositionChangeAttempted -= this.PositionChangeAttempted;
				fi.Instrument.Adjustments["DTMFRemoteProgrammingStartSessionFirstKey"].PerformanceStringChanged -= this.PerformanceStringChanged;
				fi.Instrument.Adjustments["DTMFRemoteProgrammingStartSessionSecondKey"].PositionChangeAttempted -= this.PositionChangeAttempted;
				fi.Instrument.Adjustments["DTMFRemoteProgrammingStartSessionSecondKey"].PerformanceStringChanged -= this.PerformanceStringChanged;
			}

			/// <summary>
			/// Wraps the remote programming navigation so that ResetSideAfterNavigationCommand runs
			/// afterwards when it is present and can execute. CanExecute is the navigation
			/// command's own.
			/// </summary>
			public ICommand GetNavigationCommand(FittingSummaryViewModel parentViewModel, bool bothSidesAreSimulated)
			{
				return parentViewModel.GetNavigationCommand(nav => new DelegateCommand(obj =>
				{
					nav.NavigateToRemoteProgramming.Execute(null);
					if (parentViewModel.ResetSideAfterNavigationCommand != null &&
						parentViewModel.ResetSideAfterNavigationCommand.CanExecute(null))
					{
						parentViewModel.ResetSideAfterNavigationCommand.Execute(null);
					}
				}, nav.NavigateToRemoteProgramming.CanExecute));
			}

			public MonauralAdjustmentViewModel GetAdjustment(FittingInstrument fi, Side currentSide)
			{
				return null;
			}

			public void Dispose()
			{
			}
		}


		/// <summary>
		/// Fall management status: "checked" when FallDetectionEnabled is ACTIVE and "unchecked"
		/// otherwise. It listens to position and text changes of both the enabled and the
		/// sensitivity adjustments.
		/// </summary>
		private sealed class FallManagementStatus : AdjustmentPositionChangeFeatureStatusBase, IFeatureStatus
		{
			public bool IsSupportedBy(IAudiologyInstrument? ai)
			{
				if (ai is null)
				{
					return false;
				}

				return ai.Has(AudiologyFeature.FallManagement);
			}

			public string GetName(IAudiologyInstrument ai)
			{
				return UITranslator.GetString(InspireStringEnums.InspireStringKeys.FPUFeatureFallManagement);
			}

			public string GetStatus(FittingInstrument fi)
			{
				if (!this.IsSupportedBy(fi.Instrument))
				{
					return UITranslator.GetString(InspireStringEnums.InspireStringKeys.Notsupported);
				}

				if (fi.GetAdjustment("FallDetectionEnabled").Position != IPositionAdjustmentExtensions.ACTIVE)
				{
					return UITranslator.GetString(InspireStringEnums.InspireStringKeys.Unchecked);
				}

				return UITranslator.GetString(InspireStringEnums.InspireStringKeys.Checked);
			}

			public void BindToStatusChanged(FittingInstrument fi, EventHandler eventHandler)
			{
				this.SetCallback(eventHandler);
				fi.Instrument.Adjustments["FallDetectionEnabled"].PositionChangeAttempted += this.PositionChangeAttempted;
				fi.Instrument.Adjustments["FallDetectionSensitivity"].PositionChangeAttempted += this.PositionChangeAttempted;
				fi.Instrument.Adjustments["FallDetectionEnabled"].PerformanceStringChanged += this.PerformanceStringChanged;
				fi.Instrument.Adjustments["FallDetectionSensitivity"].PerformanceStringChanged += this.PerformanceStringChanged;
			}

			public void UnBindFromStatusChanged(FittingInstrument fi, EventHandler eventHandler)
			{
				fi.Instrument.Adjustments["FallDetectionEnabled"].PositionChangeAttempted -= this.PositionChangeAttempted;
				fi.Instrument.Adjustments["FallDetectionSensitivity"].PositionChangeAttempted -= this.PositionChangeAttempted;
				fi.Instrument.Adjustments["FallDetectionEnabled"].PerformanceStringChanged -= this.PerformanceStringChanged;
				fi.Instrument.Adjustments["FallDetectionSensitivity"].PerformanceStringChanged -= this.PerformanceStringChanged;
			}

			public ICommand GetNavigationCommand(FittingSummaryViewModel parentViewModel, bool bothSidesAreSimulated)
			{
				// Same wrapping as the remote programming navigation: navigate first, then reset
				// the side when possible.
				return parentViewModel.GetNavigationCommand(nav => new DelegateCommand(obj =>
				{
					nav.NavigateToFallManagement.Execute(null);
					if (parentViewModel.ResetSideAfterNavigationCommand != null &&
						parentViewModel.ResetSideAfterNavigationCommand.CanExecute(null))
					{
						parentViewModel.ResetSideAfterNavigationCommand.Execute(null);
					}
				}, nav.NavigateToFallManagement.CanExecute));
			}

			public MonauralAdjustmentViewModel GetAdjustment(FittingInstrument fi, Side currentSide)
			{
				return null;
			}

			public void Dispose()
			{
			}
		}


		/// <summary>
		/// Power-on status, supported when the instrument has a PowerOn adjustment. It has no
		/// navigation target but supplies an editable adjustment view model.
		/// </summary>
		private sealed class PowerOnDisplayStatus : AdjustmentPositionChangeFeatureStatusBase, IFeatureStatus
		{
			public bool IsSupportedBy(IAudiologyInstrument ai)
			{
				return (ai != null) && (ai.Adjustments["PowerOn"] != null);
			}

			public string GetName(IAudiologyInstrument ai)
			{
				return UITranslator.GetString(InspireStringEnums.InspireStringKeys.PowerOn);
			}

			public string GetStatus(FittingInstrument fi)
			{
				return fi.GetAdjustment("PowerOn").PerformanceString;
			}

			public void BindToStatusChanged(FittingInstrument fi, EventHandler eventHandler)
			{
				this.SetCallback(eventHandler);
				fi.Instrument.Adjustments["PowerOn"].PositionChangeAttempted += this.PositionChangeAttempted;
			}

			public void UnBindFromStatusChanged(FittingInstrument fi, System.EventHandler eventHandler)
			{
				fi.Instrument.Adjustments["PowerOn"].PositionChangeAttempted -= this.PositionChangeAttempted;
			}

			public ICommand GetNavigationCommand(FittingSummaryViewModel parentViewModel, bool bothSidesAreSimulated)
			{
				return null;
			}

			public MonauralAdjustmentViewModel GetAdjustment(FittingInstrument fi, Side currentSide)
			{
				// IsSideCurrent marks whether this instrument's side is included in the current
				// side. IsEnabled is false when the instrument or its PowerOn adjustment is
				// missing.
				MonauralAdjustmentViewModel viewModel = new MonauralAdjustmentViewModel(fi.Side, fi.GetAdjustment("PowerOn"))
				{
					IsSideCurrent = new SideHelper(currentSide).IsSideIncluded(fi.Side),
					IsEnabled = fi.Instrument?.Adjustments["PowerOn"]?.Enabled ?? false,
					AdjustmentName = "PowerOn",
					ToolTip = UITranslator.GetString(InspireStringEnums.InspireStringKeys.FittingSummaryPowerOnDesc)
				};

				return viewModel;
			}

			public void Dispose()
			{
			}
		}

		/// <summary>
		/// Reminder interval status for ReminderBeep instruments; the text is the interval
		/// adjustment's performance string.
		/// </summary>
		private sealed class ReminderIntervalStatus : AdjustmentPositionChangeFeatureStatusBase, IFeatureStatus
		{
			public bool IsSupportedBy(IAudiologyInstrument ai)
			{
				return (ai != null) && (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.ReminderBeep));
			}

			public string GetName(IAudiologyInstrument ai)
			{
				return UITranslator.GetString(InspireStringEnums.InspireStringKeys.InstrumentSettingsView_ReminderInterval);
			}

			public string GetStatus(FittingInstrument fi)
			{
				return fi.GetAdjustment("ReminderDateInterval").PerformanceString;
			}

			public void BindToStatusChanged(FittingInstrument fi, EventHandler eventHandler)
			{
				this.SetCallback(eventHandler);
				fi.Instrument.Adjustments["ReminderDateInterval"].PositionChangeAttempted += this.PositionChangeAttempted;
			}

			public void UnBindFromStatusChanged(FittingInstrument fi, System.EventHandler eventHandler)
			{
				fi.Instrument.Adjustments["ReminderDateInterval"].PositionChangeAttempted -= this.PositionChangeAttempted;
			}

			public ICommand GetNavigationCommand(FittingSummaryViewModel parentViewModel, bool bothSidesAreSimulated)
			{
				return null;
			}

			public MonauralAdjustmentViewModel GetAdjustment(FittingInstrument fi, Side currentSide)
			{
				// The editable adjustment is enabled only for an instrument whose Source is Real.
				MonauralAdjustmentViewModel viewModel = new MonauralAdjustmentViewModel(fi.Side, fi.GetAdjustment("ReminderDateInterval"))
				{
					IsSideCurrent = new SideHelper(currentSide).IsSideIncluded(fi.Side),
					AdjustmentName = "ReminderDateInterval",
					ToolTip = UITranslator.GetString(InspireStringEnums.InspireStringKeys.FittingSummaryReminderIntervalDesc),
					IsEnabled = fi.Source == FittingInstrumentSource.Real,
				};

				return viewModel;
			}

			public void Dispose()
			{
			}
		}

		/// <summary>
		/// OCL Plus status from WidebandOCLPlusEnabled: a missing adjustment gives empty text,
		/// position 0 gives the inactive acronym, and any other position gives the active text.
		/// </summary>
		private sealed class OCLPlusStatus : AdjustmentPositionChangeFeatureStatusBase, IFeatureStatus
		{
			public bool IsSupportedBy(IAudiologyInstrument ai)
			{
				return (ai != null) && (ai.Has(AudiologyFeature.WidebandOCLManagement));
			}

			public string GetName(IAudiologyInstrument ai)
			{
				return UITranslator.GetString(InspireStringEnums.InspireStringKeys.OCLPlusLabel);
			}

			public string GetStatus(FittingInstrument fi)
			{
				IAdjustment adj = GetOCLPlusAdjustment(fi);
				if (adj == null)
				{
					return string.Empty;
				}

				if (adj.Position == 0)
				{
					return UITranslator.GetString(InspireStringEnums.InspireStringKeys.InactiveAcronym);
				}

				return UITranslator.GetString(InspireStringEnums.InspireStringKeys.OCLPlusActive);
			}

			public void BindToStatusChanged(FittingInstrument fi, EventHandler eventHandler)
			{
				this.SetCallback(eventHandler);
				GetOCLPlusAdjustment(fi).PositionChangeAttempted += this.PositionChangeAttempted;
			}

			public void UnBindFromStatusChanged(FittingInstrument fi, System.EventHandler eventHandler)
			{
				GetOCLPlusAdjustment(fi).PositionChangeAttempted -= this.PositionChangeAttempted;
			}

			public ICommand GetNavigationCommand(FittingSummaryViewModel parentViewModel, bool areBothSidesSimulated)
			{
				// Before fine tuning opens, if either side supports SideProgramUsage and its
				// current memory is a T2 environment, the current memory is switched to the first
				// Neutral memory of the first fitting instrument that has an instrument. The side
				// reset then runs as in the other navigating strategies.
				return parentViewModel.GetNavigationCommand(nav => new DelegateCommand(
					obj =>
					{
						if (parentViewModel.Instruments.Either((fi, side) => fi.Instrument != null &&
							fi.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SideProgramUsage) &&
							fi.CurrentMemory.MemoryEnvironment == MemoryEnvironment.T2))
						{
							var noiseProgracMemIndx = parentViewModel.Instruments.Enumerate()
								.First(fi => fi.Instrument != null)
								.Instrument.Memories.First(mem => mem.MemoryEnvironment == MemoryEnvironment.Neutral).MemoryIndex;
							parentViewModel.CurrentMemoryIndexProvider.SetCurrentMemoryIndexWithMediation(noiseProgracMemIndx);
						}

						nav.NavigateToFineTuning.Execute(null);
						if (parentViewModel.ResetSideAfterNavigationCommand != null &&
							parentViewModel.ResetSideAfterNavigationCommand.CanExecute(null))
						{
							parentViewModel.ResetSideAfterNavigationCommand.Execute(null);
						}
					},
					nav.NavigateToFineTuning.CanExecute));
			}

			public MonauralAdjustmentViewModel GetAdjustment(FittingInstrument fi, Side currentSide)
			{
				return null;
			}

			public void Dispose()
			{
			}

			private static IAdjustment GetOCLPlusAdjustment(FittingInstrument fi)
			{
				return fi.GetAdjustment("WidebandOCLPlusEnabled");
			}
		}


		/// <summary>
		/// Auto sleep status based on the AutoSleepEnabled adjustment; GetStatus shows that
		/// adjustment's performance text.
		/// </summary>
		private sealed class AutoSleepStatus : AdjustmentPositionChangeFeatureStatusBase, IFeatureStatus
		{
			private readonly Func<IPromptForAutoSleepTinnitusConflict> _getPromptForAutoSleepTinnitusConflict;
			private readonly IBinauralTransactionManager _binauralTransactionManager;

			/// <summary>
			/// Stores a getter instead of the prompt, so the prompt is read when the adjustment
			/// view model needs it.
			/// </summary>
			public AutoSleepStatus(Func<IPromptForAutoSleepTinnitusConflict> getPromptForAutoSleepTinnitusConflict, IBinauralTransactionManager binauralTransactionManager)
			{
				this._getPromptForAutoSleepTinnitusConflict = getPromptForAutoSleepTinnitusConflict;
				this._binauralTransactionManager = binauralTransactionManager;
			}

			public bool IsSupportedBy(IAudiologyInstrument ai)
			{
				return false;
			}

			public string GetName(IAudiologyInstrument ai)
			{
				return UITranslator.GetString(InspireStringEnums.InspireStringKeys.FittingSummaryAutoSleep);
			}

			public string GetStatus(FittingInstrument fi)
			{
				return fi.GetAdjustment("AutoSleepEnabled").PerformanceString;
			}

			public void BindToStatusChanged(FittingInstrument fi, EventHandler eventHandler)
			{
				this.SetCallback(eventHandler);
				fi.Instrument.Adjustments["AutoSleepEnabled"].PositionChangeAttempted += this.PositionChangeAttempted;
			}

			public void UnBindFromStatusChanged(FittingInstrument fi, System.EventHandler eventHandler)
			{
				fi.Instrument.Adjustments["AutoSleepEnabled"].PositionChangeAttempted -= this.PositionChangeAttempted;
			}

			public ICommand GetNavigationCommand(FittingSummaryViewModel parentViewModel, bool bothSidesAreSimulated)
			{
				return null;
			}

			public MonauralAdjustmentViewModel GetAdjustment(FittingInstrument fi, Side currentSide)
			{
				// Builds an AutoSleepAdjustmentViewModel that gets the prompt getter and the
				// binaural transaction manager, and records whether the instrument's side is in
				// view.
				var adj = fi.GetAdjustment("AutoSleepEnabled");
				MonauralAdjustmentViewModel viewModel =
					new AutoSleepAdjustmentViewModel(fi.Side, adj, this._getPromptForAutoSleepTinnitusConflict, this._binauralTransactionManager)
					{
						IsSideCurrent = new SideHelper(currentSide).IsSideIncluded(fi.Side),
						AdjustmentName = "AutoSleepEnabled",
						ToolTip = UITranslator.GetString(InspireStringEnums.InspireStringKeys.FittingSummaryAutoSleepToolTip)
					};

				return viewModel;
			}

			public void Dispose()
			{
			}
		}

		/// <summary>
		/// Groups the DisplayName, the EnabledName, LevelName, and FrequencyName
		/// </summary>
		private class IndicatorV1Grouping
		{
			/// <summary>
			/// Name of the adjustment whose ACTIVE position means the tone is on; its presence on a
			/// shown instrument also decides whether the row appears.
			/// </summary>
			public readonly string EnabledName;
			private string LevelName;
			private string FrequencyName;
			public readonly string DisplayName;

			public IndicatorV1Grouping(string a, string b, string c, string title)
			{
				this.EnabledName = a;
				this.LevelName = b;
				this.FrequencyName = c;
				this.DisplayName = title;
			}
		}
		/// <summary>
		/// Indicator tone rows used by RefreshIndicators for instruments whose definition lacks
		/// IndicatorTones. Only EnabledName and DisplayName are read there. Two entries share
		/// SelfDiagEnable, so the pass and fail tones report the same enable state. Display names
		/// are translated when the instance is created.
		/// </summary>
		private readonly List<IndicatorV1Grouping> IndicatorV1Groupings = new List<IndicatorV1Grouping>()
		{
			new IndicatorV1Grouping("VolumeControlBeepTonesEnabled","VolumeControlBeepTonesLevel","VolumeControlBeepTonesFrequency",UITranslator.GetString(InspireStringEnums.InspireStringKeys.InstrumentSettingsView_VolumeBeeps)),
			new IndicatorV1Grouping("MemoryChangeBeepTonesEnabled","MemoryChangeBeepTonesLevel","MemoryChangeBeepTonesFrequency",UITranslator.GetString(InspireStringEnums.InspireStringKeys.InstrumentSettingsView_MemoryBeeps)),
			new IndicatorV1Grouping("LowBatteryBeepTonesEnabled","LowBatteryBeepTonesLevel","LowBatteryBeepTonesFrequency",UITranslator.GetString(InspireStringEnums.InspireStringKeys.InstrumentSettings_LowBattery)),
			new IndicatorV1Grouping("ShutdownToneEnabled","ShutdownToneLevel","ShutdownToneFrequency",UITranslator.GetString(InspireStringEnums.InspireStringKeys.InstrumentSettingsView_ShutdownBeep)),
			new IndicatorV1Grouping("StandbyBeepTonesEnabled","StandbyBeepTonesLevel","StandbyBeepTonesFrequency",UITranslator.GetString(InspireStringEnums.InspireStringKeys.InstrumentSettingsView_StandByBeeps)),
			new IndicatorV1Grouping("TelephoneBeepTonesEnabled","TelephoneBeepTonesLevel","TelephoneBeepTonesFrequency",UITranslator.GetString(InspireStringEnums.InspireStringKeys.InstrumentSettingsView_T1BeepBeeps)),
			new IndicatorV1Grouping("SelfDiagEnable","SelfDiagPassBeepToneLevel","SelfDiagPassBeepToneFrequency",UITranslator.GetString(InspireStringEnums.InspireStringKeys.InstrumentSettings_SelfCheckTestSuccess)),
			new IndicatorV1Grouping("SelfDiagEnable","SelfDiagFailBeepToneLevel","SelfDiagFailAndReminderBeepToneFrequency",UITranslator.GetString(InspireStringEnums.InspireStringKeys.InstrumentSettings_SelfCheckTestFailed)),
			new IndicatorV1Grouping("ReminderBeepTonesEnabled","ReminderBeepTonesLevel","SelfDiagFailAndReminderBeepToneFrequency",UITranslator.GetString(InspireStringEnums.InspireStringKeys.InstrumentSettingsView_ReminderIntervalBeeps)),
		};

		/// <summary>
		/// Rebuilds the indicator list. First, each enabled composite indicator becomes a row,
		/// except that all fall-management IDs together add the fall rows once. Then, if either
		/// instrument's definition lacks IndicatorTones, each tone grouping whose enable adjustment
		/// exists on a shown instrument updates the row with the same display name, or appends a
		/// new row. Only the sides flagged in that step get their status written.
		/// </summary>
		private void RefreshIndicators()
		{
			// Nothing is rebuilt while IsActive is false.
			if (!this.IsActive)
			{
				return;
			}

			this.Indicators = new List<BoolPerSideViewModel>();

			bool addedFallManagementIndicator = false;
			foreach (var indicator in indicatorsViewModel.CompositeIndicatorContainerViewModel.CompositeIndicators.Where(model => model.EnabledAdjustmentContext.IsEnabled))
			{
				if (indicator.IndicatorID.IsFallManagementIndicator())
				{
					Debug.Assert(indicator is FallManagementIndicatorViewModel, "Any fall management indicator id should be on a fall management indicator view model");
					if (!addedFallManagementIndicator)
					{
						this.AddFallManagementIndicators();
						addedFallManagementIndicator = true;
					}
				}
				else
				{
					BoolPerSideViewModel boolPerSide =
						new BoolPerSideViewModel
						{
							Name = indicator.Label,
							RightStatus = GetBoolPerSideStatus(indicator.EnabledAdjustmentWithIndeterminateState.RightAdjustment),
							LeftStatus = GetBoolPerSideStatus(indicator.EnabledAdjustmentWithIndeterminateState.LeftAdjustment),
							CurrentSide = this.CurrentSide
						};
					this.Indicators.Add(boolPerSide);
				}
			}

			// True when the left instrument exists and its definition does not support
			// IndicatorTones; such a side is filled from IndicatorV1Groupings.
			bool leftInstrumentSupportsTONE = this._LeftFI.Instrument != null && !this._LeftFI.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.IndicatorTones);
			bool rightInstrumentSupportsTONE = this._RightFI.Instrument != null && !this._RightFI.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.IndicatorTones);

			if (leftInstrumentSupportsTONE || rightInstrumentSupportsTONE)
			{
				var instruments = new[] { this._RightFI, this._LeftFI }.Where(this.ShouldShowSummary).ToList();
				foreach (var attr in IndicatorV1Groupings)
				{
					if (instruments.Any(fi => fi.Instrument.Adjustments.ContainsKey(attr.EnabledName)))
					{
						// we need to update whichever stats wa are able to ...
						var enumerable = this.Indicators.Where<BoolPerSideViewModel>(i => i.Name == attr.DisplayName);
						var boolPerSide = new BoolPerSideViewModel();
						var exists = false;
						// An existing row with the same display name is reused, so a composite
						// indicator and a tone grouping never produce two rows with one name.
						if (enumerable.Any())
						{
							exists = true;
							boolPerSide = enumerable.First();
						}

						boolPerSide.Name = attr.DisplayName;

						if (leftInstrumentSupportsTONE)
						{
							boolPerSide.LeftStatus = this.GetIndicatorStatus(this._LeftFI, attr.EnabledName);
						}

						if (rightInstrumentSupportsTONE)
						{
							boolPerSide.RightStatus = this.GetIndicatorStatus(this._RightFI, attr.EnabledName);
						}

						boolPerSide.CurrentSide = this.CurrentSide;
						if (!exists)
						{
							this.Indicators.Add(boolPerSide);
						}
					}
				}
			}

			this.RaisePropertyChanged(() => this.Indicators);
		}

		/// <summary>
		/// Adds one row, Enabled on both sides, for each fall-management indicator that is
		/// currently assigned: manual alerts when extended press is set to manual alert, automatic
		/// alerts when fall detection is active. The settings are read from a single current
		/// fitting instrument.
		/// </summary>
		private void AddFallManagementIndicators()
		{
			foreach (var indicatorViewModel in indicatorsViewModel.CompositeIndicatorContainerViewModel.CompositeIndicators.Where(indicatorViewModel => indicatorViewModel is FallManagementIndicatorViewModel))
			{
				var fallManagementIndicatorViewModel = (FallManagementIndicatorViewModel)indicatorViewModel;
				if (fallManagementIndicatorViewModel != null &&
					(fallManagementIndicatorViewModel.IsManualAlert ?
						this.IsManualAlertAssignedToExtendedPress :
						this.IsAutomaticFallDetectionEnabled))
				{
					BoolPerSideViewModel boolPerSide =
						new BoolPerSideViewModel
						{
							Name = indicatorViewModel.Label,
							RightStatus = BoolPerSideStatus.Enabled,
							LeftStatus = BoolPerSideStatus.Enabled,
							CurrentSide = this.CurrentSide
						};
					this.Indicators.Add(boolPerSide);
				}
			}
		}

		private bool IsManualAlertAssignedToExtendedPress
		{
			get
			{
				var adjust = this.GetACurrentFittingInstrument().Instrument.Adjustments["GestureExtendedPress"];
				return adjust != null && adjust.Position == 30; // 30 is when manual alert is assigned to extended press
			}
		}

		private bool IsAutomaticFallDetectionEnabled
		{
			get
			{
				var adjust = this.GetACurrentFittingInstrument().Instrument.Adjustments["FallDetectionEnabled"];
				// Reads the fall detection setting from one current fitting instrument; a missing
				// adjustment counts as not enabled.
				return adjust != null && adjust.Position == IPositionAdjustmentExtensions.ACTIVE; // active is enabled
			}
		}

		/// <summary>
		/// Per-side tone status: NotSupported for a side that is not shown or lacks the adjustment,
		/// Enabled at ACTIVE, and Disabled at any other position.
		/// </summary>
		private BoolPerSideStatus GetIndicatorStatus(FittingInstrument fi, string adjustmentName)
		{
			if (!this.ShouldShowSummary(fi))
			{
				return BoolPerSideStatus.NotSupported;
			}

			if (fi.GetAdjustment(adjustmentName) == null)
			{
				return BoolPerSideStatus.NotSupported;
			}

			if (fi.GetAdjustment(adjustmentName).Position != IPositionAdjustmentExtensions.ACTIVE)
			{
				return BoolPerSideStatus.Disabled;
			}

			return BoolPerSideStatus.Enabled;
		}

		private void IndicatorEnable_PositionChangeAttempted(object sender, System.EventArgs e)
		{
			this.RefreshIndicators();
		}

		private void Indicator_IndicatorAvailableChanged(object sender, System.EventArgs e)
		{
			this.RefreshIndicators();
		}

		/// <summary>
		/// Replaced by every RefreshIndicators that runs while active, and null until the first
		/// one.
		/// </summary>
		public List<BoolPerSideViewModel> Indicators { get; set; }

		/// <summary>
		/// Wireless and Bluetooth support require every side in FeatureSupportedSide to qualify,
		/// while frequency translation and tinnitus need only one qualifying side.
		/// </summary>
		private bool GetSupportsWirelessConfiguration()
		{
			return this.FeatureSupportedSide.GetSingleSideIterator().All(side => this.SupportsWirelessConfiguration(this.GetInstrument(side)));
		}

		private bool GetSupportsBluetoothAccessories()
		{
			return this.FeatureSupportedSide.GetSingleSideIterator().All(side => this.SupportsBluetoothAccessories(this.GetInstrument(side)));
		}

		private bool GetSupportsFrequencyTranslation()
		{
			return this.FeatureSupportedSide.GetSingleSideIterator().Any(side => this.SupportsFrequencyTranslation(this.GetInstrument(side)));
		}

		private bool GetSupportsTinnitus()
		{
			return this.FeatureSupportedSide.GetSingleSideIterator().Any(side => this.SupportsTinnitus(this.GetInstrument(side)));
		}

		/// <summary>
		/// Ear-to-ear configuration needs wireless support first. A binaural fitting whose two
		/// sides are both simulated or loaded sessions counts as supported without checking
		/// addresses. Otherwise a binaural fitting needs each side's instrument address to equal
		/// the other side's E2E paired address, and a single side needs a valid paired address.
		/// </summary>
		private bool GetSupportsEarToEarConfiguration()
		{
			bool result = false;

			if (this.IsWirelessConfigurationSupported)
			{
				if (this.FeatureSupportedSide == Side.Both)
				{
					if ((this._LeftFI.Source == FittingInstrumentSource.ChosenFromSimulation || this._LeftFI.Source.IsLoadedSession()) && (this._RightFI.Source == FittingInstrumentSource.ChosenFromSimulation || this._RightFI.Source.IsLoadedSession()))
					{
						return true;
					}
				}

				switch (this.FeatureSupportedSide)
				{
					case Side.Both:
						result = this._LeftFI.Instrument.InstrumentAddress == ((HIAInstrument)this._RightFI.Instrument).E2EPairedAddress &&
							this._RightFI.Instrument.InstrumentAddress == ((HIAInstrument)this._LeftFI.Instrument).E2EPairedAddress;
						break;
					case Side.Right:
						result = ((HIAInstrument)this._RightFI.Instrument).IsE2EPairAddressValid();
						break;
					case Side.Left:
						result = ((HIAInstrument)this._LeftFI.Instrument).IsE2EPairAddressValid();
						break;
				}
			}

			return result;
		}

		/// <summary>
		/// A side qualifies when its product family is not IsHydraProductFamily. A side with no
		/// instrument yields null, and null does not equal false, so that side does not count.
		/// </summary>
		private bool GetSupportsDirectionality()
		{
			return this.FeatureSupportedSide.GetSingleSideIterator().Any(side => this.GetInstrument(side)?.Instrument?.Definition.AudiologyInstrumentConfig.ProductFamily.IsHydraProductFamily() == false);
		}

		/// <summary>
		/// Same test as GetSupportsDirectionality.
		/// </summary>
		private bool GetSupportsAdaptiveFeatures()
		{
			return this.FeatureSupportedSide.GetSingleSideIterator().Any(side => this.GetInstrument(side)?.Instrument?.Definition.AudiologyInstrumentConfig.ProductFamily.IsHydraProductFamily() == false);
		}

		private bool SupportsWirelessConfiguration(FittingInstrument fi)
		{
			return this.ShouldShowSummary(fi) && fi.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.WirelessConfiguration);
		}

		private bool SupportsBluetoothAccessories(FittingInstrument fi)
		{
			return this.ShouldShowSummary(fi) && fi.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.BluetoothAccessories);
		}

		private bool SupportsFrequencyTranslation(FittingInstrument fi)
		{
			return this.ShouldShowSummary(fi) && fi.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.FrequencyTranslation);
		}

		private bool SupportsTinnitus(FittingInstrument fi)
		{
			return this.ShouldShowSummary(fi) && fi.Instrument.SupportsTinnitusFeature();
		}

		public bool IsEarToEarConfigurationSupported { get; private set; }

		public bool IsTinnitusSupported { get; private set; }

		/// <summary>
		/// Requires the RF profile accessories flag and either wireless or Bluetooth support, and
		/// is false when any side of SupportedSide has HearingAidLockCode.
		/// </summary>
		public bool IsWirelessAccessoriesSupported
		{
			get
			{
				if (RFProfileConfig.Default.AccessoriesEnabled &&
					(this.IsWirelessConfigurationSupported || this.IsBluetoothAccessoriesSupported))
				{
					return !this.SupportedSide.GetSingleSideIterator().Any(s => this.GetInstrument(s).Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.HearingAidLockCode));
				}

				return false;
			}
		}

		/// <summary>
		/// True when every side in FeatureSupportedSide is shown and has
		/// BluetoothAccessoriesPairedOutsideFitting. In that case RefreshAccessories lists paired
		/// devices instead of accessory adjustment toggles.
		/// </summary>
		private bool SupportsBluetoothAccessoriesPairedOutsideOfInspire =>
			this.FeatureSupportedSide.GetSingleSideIterator()
				.All(side =>
				{
					var fi = this.GetInstrument(side);
					return this.ShouldShowSummary(fi) && fi.Instrument.Has(AudiologyFeature.BluetoothAccessoriesPairedOutsideFitting);
				});

		/// <summary>
		/// Reads Accessories, so it is meaningful only after RefreshAccessories has built that
		/// list. RefreshAccessories raises this property's change notification.
		/// </summary>
		public bool IsNoAccessoryPaired
		{
			get
			{
				return this.SupportsBluetoothAccessoriesPairedOutsideOfInspire && this.Accessories.Count == 0;
			}
		}

		public bool IsBluetoothAccessoriesSupported { get; private set; }

		public bool IsWirelessConfigurationSupported { get; private set; }

		public bool IsFrequencyTranslationSupported { get; private set; }

		public bool IsDirectionalitySupported { get; private set; }

		public bool IsAdaptiveFeaturesSupported { get; private set; }

		/// <summary>
		/// Setting the value also pushes the flag to the shared report control view model. Rows
		/// that are already built are not rebuilt here; template names and status adjustments pick
		/// up the flag on the next refresh.
		/// </summary>
		public bool IsReport
		{
			get
			{
				return this.isReport;
			}
			set
			{
				this.SetProperty(ref this.isReport, value, () => this.IsReport);
				this.UserControlsReportControlViewModel.IsReport = value;
			}
		}

		/// <summary>
		/// An adjustment counts as present when any side in FeatureSupportedSide has it; any other
		/// side value gives false.
		/// </summary>
		private bool IsValidAdjustment(string adjustmentName)
		{
			switch (this.FeatureSupportedSide)
			{
				case Side.Both:
					return this._RightFI.Instrument.Adjustments.ContainsKey(adjustmentName) ||
						   this._LeftFI.Instrument.Adjustments.ContainsKey(adjustmentName);
				case Side.Right:
					return this._RightFI.Instrument.Adjustments.ContainsKey(adjustmentName);
				case Side.Left:
					return this._LeftFI.Instrument.Adjustments.ContainsKey(adjustmentName);
			}

			return false;
		}

		/// <summary>
		/// Enabled means position 1. Right or Left checks only that side; Both is true when either
		/// side is at 1; any other CurrentSide value falls through to the left side.
		/// </summary>
		private bool GetAccessoryEnabled(string adjustmentName)
		{
			switch (this.CurrentSide)
			{
				case Side.Right:
					return
						this._RightFI.Instrument.Adjustments.ContainsKey(adjustmentName) &&
						this._RightFI.Instrument.Adjustments[adjustmentName].Position == 1;

				case Side.Both:
					return new GenericPair<FittingInstrument>(this._LeftFI, this._RightFI).Either((ins, side) =>
					{
						var adjust = ins.Instrument.Adjustments[adjustmentName];
						return adjust != null && adjust.Position == 1;
					});

				case Side.Left:
				default:
					return
						this._LeftFI.Instrument.Adjustments.ContainsKey(adjustmentName) &&
						this._LeftFI.Instrument.Adjustments[adjustmentName].Position == 1;
			}
		}

		/// <summary>
		/// Collects paired accessory names across the supported sides, with Union removing
		/// duplicates. Simulated instruments reload their simulated pairing data first, so the
		/// names reflect that data.
		/// </summary>
		private IEnumerable<string> GetCurrentlyPairedAccessories()
		{
			var accessories = new List<string>();
			foreach (var side in this.FeatureSupportedSide.GetSingleSideIterator())
			{
				IAccessoryPairingManager apm = this.Instruments[side].Instrument.AccessoryPairingManager;
				if (this.Instruments[side].Source == FittingInstrumentSource.ChosenFromSimulation && apm != null)
				{
					apm.LoadSimulatedData(); //force an update of the paired accessory information
				}

				accessories = accessories.Union(SlotBasedAccessoriesViewModel.GetCurrentlyPairedAccessories(apm)).ToList();
			}

			return accessories;
		}

		/// <summary>
		/// Two sources of rows. Devices paired outside the fitting are listed by name. Otherwise
		/// there is one row for each known accessory adjustment present on a supported side, with
		/// its enabled state. Both paths replace the list and notify Accessories and
		/// IsNoAccessoryPaired.
		/// </summary>
		private void RefreshAccessories()
		{
			this.Accessories = new List<AccessoryViewModel>();

			if (this.SupportsBluetoothAccessoriesPairedOutsideOfInspire)
			{
				foreach (var accessory in this.GetCurrentlyPairedAccessories())
				{
					this.Accessories.Add(new AccessoryViewModel()
					{
						Name = accessory,
						LabelAutomationID = "AccessoryLabel_" + accessory,
						ValueAutomationID = "AccessoryValue_" + accessory,
					});
				}
			}
			else
			{
				foreach (var adjustment in this.AccessoryAdjustmentNames)
				{
					if (this.IsValidAdjustment(adjustment.Key))
					{
						this.Accessories.Add(new AccessoryViewModel
						{
							IsEnabled = this.GetAccessoryEnabled(adjustment.Key),
							Name = adjustment.Value,
							LabelAutomationID = "AccessoryLabel_" + adjustment.Key,
							ValueAutomationID = "AccessoryValue_" + adjustment.Key,
						});
					}
				}
			}

			this.RaisePropertyChanged(() => this.Accessories);
			this.RaisePropertyChanged(() => this.IsNoAccessoryPaired);
		}

		public List<AccessoryViewModel> Accessories
		{
			get;
			set;
		}

		/// <summary>
		/// Assigned in the constructor. The key is the instrument adjustment name and the value is
		/// the translated display label.
		/// </summary>
		private readonly Dictionary<string, string> AccessoryAdjustmentNames;

		/// <summary>
		/// A position change on any watched accessory adjustment rebuilds the accessory list.
		/// </summary>
		private void AccessoryAdjustment_PositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
		{
			this.RefreshAccessories();
		}

		public ICommand NavigateToMemoriesCommand { get; private set; }

		public ICommand NavigateToIndicatorsCommand { get; private set; }

		public ICommand NavigateToWirelessConfigurationAccessoriesCommand { get; private set; }

		public ICommand NavigateToSelfLearningDialog { get; private set; }

		public ICommand NavigateToUserControlSyncingCommand { get; private set; }

		public ICommand NavigateToFrequencyTranslationCommand { get; private set; }

		public ICommand NavigateToTinnitusCommand { get; private set; }

		public ICommand NavigateToHearingAidLockCodeCommand { get; private set; }

		public ICommand NavigateToCommentsCommand { get; private set; }

		public string RemoteProgrammingToolTip { get; private set; }
		#endregion

		/// <summary>
		/// Sections of the memory grid. The numeric order drives RefreshMemoryFeatures and appears
		/// in placeholder automation labels, so reordering the members changes both.
		/// </summary>
		private enum MemoryFeature
		{
			MemoryEnvironments,
			SpectralIq,
			Tinnitus,
			VoiceIq,
			Quiet,
			Wind,
			Machine,
			Music,
			DirectionalityType,
			DirectionalityPlus,
			Cros,
			SpatialHearing,
			NaturalEar,
			MonauralNoiseReduction,
			BinauralNoiseReduction,
			TransientNoiseReduction
		}
	}
}
