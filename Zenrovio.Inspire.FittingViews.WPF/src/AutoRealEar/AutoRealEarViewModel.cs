/*
 * Runs a five-step real-ear measurement wizard (Setup, Calibration, Unaided, Aided, Finish) over
 * the current hearing-aid sides, and the string State decides which navigation commands can run.
 * Activation builds tool providers and scans them on a background task. The user picks and
 * launches a RemTool, whose launch, calibration, unaided and aided operations report back through
 * events raised off the UI thread and posted through IBeginInvoke. Each step's running, success
 * and status properties feed the commands, while a connection override and the last tool error
 * keep failures visible. Aided results go to each side's data manager and to temp PNG files.
 */
using Zenrovio.DataTracking;
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Feature.AutoAcclimatization.Interfaces;
using Zenrovio.Hia.Audiology.Feature.Common;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Public;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.UserPreferences;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.FittingViews.WPF.AutoRealEar.Audioscan;
using Zenrovio.Inspire.FittingViews.WPF.AutoRealEar.IMC;
using Zenrovio.Inspire.FittingViews.WPF.FittingGraphs;
using Zenrovio.Inspire.FittingViews.WPF.Graphing;
using Zenrovio.Inspire.OfficeSystem;
using Zenrovio.Shared.Controls.WPF;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using CustomMessageCore = Zenrovio.Inspire.Framework.CustomMessageCore;
using Constants = Zenrovio.Hia.Audiology.Constants;

namespace Zenrovio.Inspire.FittingViews.WPF.AutoRealEar
{
	#region AutoRealEarViewModel Class

	/// <summary>
	/// Takes adjustment refresh, side selection, GetInstrument and the left and right fitting
	/// instruments from AdjustmentFittingViewModel. SetActive, SetInactive,
	/// RefreshAdjustmentViewModels and OnSideChanged are overridden to tie the wizard into that
	/// lifecycle.
	/// </summary>
	public class AutoRealEarViewModel : AdjustmentFittingViewModel
	{
		#region Constants

		/// <summary>
		/// These are the values State takes, compared as plain strings. Previous and Next move
		/// through them only in the order coded in CanExecutePrevious, ExecutePrevious,
		/// CanExecuteNext and ExecuteNext.
		/// </summary>
		internal const string SetupStep = "SetupStep";
		internal const string CalibrationStep = "CalibrationStep";
		internal const string UnaidedStep = "UnaidedStep";
		internal const string AidedStep = "AidedStep";
		internal const string FinishStep = "FinishStep";

		/// <summary>
		/// Fixed pixel size of the off-screen legend built by SaveGraphLegendAsPng, which is
		/// measured and arranged at exactly this size before it is rendered.
		/// </summary>
		private const int LegendWidth = 650;
		private const int LegendHeight = 150;

		#endregion

		#region Constructor

		/// <summary>
		/// State is set here before any command exists. This does no harm: the setter's command
		/// refreshes use null checks, and the old state is null, so no muting happens.
		/// </summary>
		public AutoRealEarViewModel(IFittingViewModelContext context, IBeginInvoke beginInvoke)
			: base(context)
		{
			_beginInvoke = beginInvoke;

			State = SetupStep;

			var dB = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Common_UnitsAudiology);
			// Each max sound level choice is a label paired with a value. The first label is a
			// translated message paired with -1; every other label is the number followed by the
			// translated unit, so "110 " plus the unit maps to 110. MaxSoundLevelToolTip searches
			// these values to find the label for SelectedMaxSoundLevel.
			_maxSoundLevelValues = new Dictionary<string, int>()
			{
				{ UITranslator.GetString(InspireStringEnums.InspireStringKeys.Manufacturer_StarInProgressMessage), -1 },
				{ "90 " + dB, 90 },
				{ "95 " + dB, 95 },
				{ "100 " + dB, 100 },
				{ "105 " + dB, 105 },
				{ "110 " + dB, 110 },
				{ "115 " + dB, 115 },
				{ "120 " + dB, 120 },
				{ "125 " + dB, 125 },
				{ "130 " + dB, 130 },
				{ "135 " + dB, 135 }
			};
		}

		/// <summary>
		/// Puts work onto the UI thread. The status setters and every tool callback handler post
		/// through it because RemTool events and the scan task run on other threads.
		/// </summary>
		private readonly IBeginInvoke _beginInvoke;

		#endregion

		#region CloseRequested Event

		/// <summary>
		/// Raised only by ExecuteOk and ExecuteCancel, so the hosting view can close.
		/// </summary>
		public event EventHandler<CloseRequestedEventArgs> CloseRequested;

		public class CloseRequestedEventArgs
		{
			/// <summary>
			/// True when the request came from Cancel, false when it came from OK.
			/// </summary>
			public readonly bool WasCanceled;

			public CloseRequestedEventArgs(bool wasCanceled)
			{
				WasCanceled = wasCanceled;
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// Tools found by the most recent scan, sorted by display name. The whole list is replaced
		/// on each scan, and it changes only on the UI thread.
		/// </summary>
		public ObservableCollection<RemTool> Tools { get; } = new ObservableCollection<RemTool>();

		/// <summary>
		/// Providers queried by ScanTools. SetActive rebuilds this list from the office root
		/// capability and the user's network-scan preference. When the list is empty, ScanTools
		/// stops right after clearing Tools.
		/// </summary>
		private List<IRemToolProvider> _toolProviders = new List<IRemToolProvider>();

		private string _state;
		/// <summary>
		/// Leaving Finish mutes, and entering Finish un-mutes, every supported side
		/// (muteCurrentSide is false), so the aids are audible only while Finish shows. Setting the
		/// current value again does nothing: no mute toggle, no notification.
		/// </summary>
		public string State
		{
			get => _state;
			set
			{
				if (_state != value)
				{
					// If we're currently on the Finish Step and are transitioning away from it,
					// mute the hearing aids.
					if (_state == FinishStep)
						MuteHearingAids(true, false);

					_state = value;

					// If we're transitioning to the Finish Step, un-mute the hearing aids.
					if (_state == FinishStep)
						MuteHearingAids(false, false);

					// AllowSideChange depends on State, so it is raised again here.
					RaisePropertyChanged(() => State);
					RaisePropertyChanged(() => AllowSideChange);

					// The enabled state of these commands depends on what the current step is,
					// so fire the command CanExecuteChanged event when we switch steps.
					_previousCommand?.FireCanExecuteChanged();
					_nextCommand?.FireCanExecuteChanged();
					_okCommand?.FireCanExecuteChanged();
				}
			}
		}

		private RemTool _selectedTool;
		/// <summary>
		/// Changing the tool throws away all progress. Every step's result and status is cleared,
		/// the new tool's parameters are set up for the current side and levels, and its Id is
		/// saved as a pending preference so the next scan can select it again. Setting null also
		/// writes a null Id.
		/// </summary>
		public RemTool SelectedTool
		{
			get => _selectedTool;
			set
			{
				if (_selectedTool != value)
				{
					_selectedTool = value;

					// Was the "Tool Setup Successful" status set from a previous tool?
					// If so, clear it for the new tool.
					IsSystemPrepared = SetupSuccessful = false;
					// Was the "Tool Has Been Launched" status set from a previous tool?
					// If so, clear it for the new tool.
					HasToolBeenLaunched = false;

					// Was the probetube calibration successful from a previous tool?
					// If so, clear it for the new tool.
					ProbeTubeCalibrationSuccessful = false;
					ProbeTubeCalibrationHasWarning = false;

					// Was the unaided measurement successful from a previous tool?
					// If so, clear it for the new tool.
					UnaidedMeasurementSuccessful = false;

					// Was the aided measurement successful from a previous tool?
					// If so, clear it for the new tool.
					AidedMeasurementSuccessful = false;

					// Clear the displayed statuses.
					AidedStatus = UnaidedStatus = CalibrationStatus = SetupStatus = null;

					// Runs after the resets, so the problem text, formulas, stimuli and Launch
					// command reflect the newly chosen tool. With a null tool it only raises
					// notifications.
					InitializeToolParameters(_selectedTool);

					RaisePropertyChanged(() => SelectedTool);
					RaisePropertyChanged(() => ToolName);
					RaisePropertyChanged(() => HeartBeatToolTip);
					RaisePropertyChanged(() => ToolSupportsFullCalibration);
					RaisePropertyChanged(() => ToolSupportsUnaidedMeasurement);

					_launchToolCommand?.FireCanExecuteChanged();
					_startCalibrationCommand?.FireCanExecuteChanged();
					_startUnaidedMeasurementCommand?.FireCanExecuteChanged();
					_startAidedMeasurementCommand?.FireCanExecuteChanged();
					_navigateToSetupCommand?.FireCanExecuteChanged();
					_navigateToCalibrationCommand?.FireCanExecuteChanged();
					_navigateToUnaidedCommand?.FireCanExecuteChanged();
					_navigateToAidedCommand?.FireCanExecuteChanged();
					_navigateToFinishCommand?.FireCanExecuteChanged();
					_previousCommand?.FireCanExecuteChanged();
					_nextCommand?.FireCanExecuteChanged();

					UserPreferencesManagerProxy.Manager.SetPendingStringPreference(UserPreference.TeslaSelectedTool, _selectedTool?.Id);
				}
			}
		}

		/// <summary>
		/// These read the selected tool's own state and have no backing field. SelectedTool and
		/// InitializeToolParameters raise their notifications.
		/// </summary>
		public string ToolName => SelectedTool?.ModelName;
		public bool ToolSupportsMaxSoundLevel => _selectedTool != null && _selectedTool.SupportsMaxSoundLevel;
		public bool ToolHasInitializationProblem => _selectedTool != null && _selectedTool.HasInitializationProblem;
		public string ToolInitializationProblem => _selectedTool?.InitializationProblem;

		public IEnumerable<KeyValuePair<string, string>> ToolSupportedFittingFormulas => _selectedTool?.SupportedFittingFormulas;
		/// <summary>
		/// Writes straight into the selected tool. With no tool selected, the value is dropped and
		/// no notification is raised.
		/// </summary>
		public string ToolFittingFormula
		{
			get => _selectedTool?.FittingFormula;
			set
			{
				if (_selectedTool != null)
				{
					_selectedTool.FittingFormula = value;
					RaisePropertyChanged(nameof(ToolFittingFormula));
				}
			}
		}

		public IEnumerable<KeyValuePair<string, string>> ToolSupportedStimuli => _selectedTool?.SupportedStimuli;
		/// <summary>
		/// Starts from the saved preference, so InitializeToolParameters can offer the last
		/// stimulus before any tool reports its own.
		/// </summary>
		private string _toolStimulus = UserPreferencesManagerProxy.Manager.GetStringPreference(UserPreference.TeslaSelectedStimulus);
		/// <summary>
		/// Null values are ignored, so a tool without a stimulus cannot wipe the saved choice. The
		/// notification is raised even when nothing changed, so a binding that pushed null reads
		/// the kept value again.
		/// </summary>
		public string ToolStimulus
		{
			get => _toolStimulus;
			set
			{
				if (_toolStimulus != value && value != null)
				{
					_toolStimulus = value;

					if (_selectedTool != null)
					{
						_selectedTool.Stimulus = value;
					}

					UserPreferencesManagerProxy.Manager.SetPendingStringPreference(UserPreference.TeslaSelectedStimulus, _toolStimulus);
				}

				RaisePropertyChanged(nameof(ToolStimulus));
			}
		}

		private bool _isScanningTools;
		/// <summary>
		/// Scan and Stop change together: Scan is offered only when no scan is running, Stop only
		/// while one is.
		/// </summary>
		public bool IsScanningTools
		{
			get => _isScanningTools;
			set
			{
				if (_isScanningTools != value)
				{
					_isScanningTools = value;

					RaisePropertyChanged(() => IsScanningTools);
					_scanToolsCommand?.FireCanExecuteChanged();
					_stopScanToolsCommand?.FireCanExecuteChanged();
				}
			}
		}

		private bool _isScanningToolsEnabled;
		/// <summary>
		/// Set in SetActive from the user preference. When false, ScanToolsCommand stays disabled,
		/// but SetActive still calls ScanTools directly.
		/// </summary>
		public bool IsScanningToolsEnabled
		{
			get => _isScanningToolsEnabled;
			set
			{
				if (_isScanningToolsEnabled != value)
				{
					_isScanningToolsEnabled = value;

					RaisePropertyChanged(() => IsScanningToolsEnabled);
					_scanToolsCommand?.FireCanExecuteChanged();
				}
			}
		}

		/// <summary>
		/// Scans all providers at once on a background task, then refills Tools on the UI thread.
		/// Each provider gets a ManualResetEvent, which its ScanComplete callback sets after adding
		/// its tools under a lock. WaitAll therefore returns only when every provider has answered
		/// or has thrown from StartScan. Afterwards the previous selection is restored by Id,
		/// ignoring case, or else the first sorted tool is chosen.
		/// </summary>
		private void ScanTools()
		{
			// Read before SelectedTool is set to null below, because that setter would write a
			// null Id into the pending preference. Falling back to the preference covers the first
			// scan after activation.
			var lastSelectedTools = SelectedTool?.Id ?? UserPreferencesManagerProxy.Manager.GetStringPreference(UserPreference.TeslaSelectedTool);

			Tools.Clear();
			RaisePropertyChanged(() => HasTools);
			RaisePropertyChanged(() => HasMultipleTools);

			// Clearing the selection resets every step's result and status before the new list
			// arrives.
			SelectedTool = null;

			// With no providers, the method returns with Tools empty, IsScanningTools still false
			// and the cursor unchanged.
			if (!_toolProviders.Any())
				return;

			IsScanningTools = true;
			Mouse.OverrideCursor = Cursors.AppStarting;

			var foundTools = new List<RemTool>();
			// The wait on the signals blocks, so it runs on a task rather than the UI thread.
			// foundTools is filled by provider callbacks and read only after WaitAll returns.
			Task.Factory.StartNew(() =>
			{
				var provider2CompleteSignal = new Dictionary<IRemToolProvider, System.Threading.ManualResetEvent>();
				foreach (var provider in _toolProviders)
				{
					provider2CompleteSignal[provider] = new System.Threading.ManualResetEvent(false);

					try
					{
						// The callback finds its signal through the sender, so each provider must
						// pass itself as sender. The lock keeps providers that report at the same
						// moment from adding to the shared list together.
						provider.ScanComplete = (sender, tools) =>
						{
							lock (provider2CompleteSignal)
							{
								foundTools.AddRange(tools);
								provider2CompleteSignal[sender].Set();
							}
						};

						provider.StartScan();
					}
					catch (Exception e)
					{
						AutoRealEarHelper.LogMessage("AutoRealEarViewModel.ScanTools: Unexpected error scanning for tools with provider type " +
							provider.GetType() + " -- " + e);
						// Setting the signal on failure keeps a provider that throws from
						// StartScan from holding up WaitAll. That provider's tools are simply
						// missing from the list.
						provider2CompleteSignal[provider].Set();
					}
				}

				var waitSignals = provider2CompleteSignal.Values.ToArray();
				// Waits until every provider has set its signal. Each provider must therefore call
				// ScanComplete at some point, even after StopScanTools, or this task does not
				// finish.
				System.Threading.WaitHandle.WaitAll(waitSignals);

				_beginInvoke.BeginInvoke(
					() =>
					{
						// Sorting uses the current culture and ignores case, so the list is
						// alphabetical as the user reads it, whichever provider found each tool.
						foreach (var tool in foundTools.OrderBy(t => t.DisplayName, StringComparer.CurrentCultureIgnoreCase))
							Tools.Add(tool);

						IsScanningTools = false;
						RaisePropertyChanged(() => HasTools);
						RaisePropertyChanged(() => HasMultipleTools);

						// Selects the remembered tool again if it is still present. If it has
						// gone, FirstOrDefault gives null and the first tool is chosen below.
						if (!string.IsNullOrWhiteSpace(lastSelectedTools))
						{
							SelectedTool = Tools.FirstOrDefault(t => t.Id.Equals(lastSelectedTools, StringComparison.OrdinalIgnoreCase));
						}

						if ((SelectedTool == null) && (HasTools))
						{
							SelectedTool = Tools.First();
						}

						// Resets the busy cursor set when the scan started, once the list and
						// selection are in place.
						Mouse.OverrideCursor = null;
					});
			});
		}

		/// <summary>
		/// Asks each provider to stop. The background task in ScanTools still finishes only after
		/// every provider has signalled through ScanComplete.
		/// </summary>
		private void StopScanTools()
		{
			foreach (var provider in _toolProviders)
				provider.Stop();
		}

		public bool HasTools => Tools.Count > 0;
		public bool HasMultipleTools => Tools.Count > 1;

		private bool _hasToolBeenLaunched;
		/// <summary>
		/// Set true when Launch is clicked, then overwritten by the launch operation's outcome, so
		/// a stopped or failed launch enables Launch and Scan again. The command fields here are
		/// used without null checks, so their properties must have been read before this value
		/// first changes.
		/// </summary>
		public bool HasToolBeenLaunched
		{
			get => _hasToolBeenLaunched;
			set
			{
				if (_hasToolBeenLaunched != value)
				{
					_hasToolBeenLaunched = value;

					RaisePropertyChanged(() => HasToolBeenLaunched);
					RaisePropertyChanged(() => AllowSideChange);

					_scanToolsCommand.FireCanExecuteChanged();
					_launchToolCommand.FireCanExecuteChanged();
					_cancelCommand.FireCanExecuteChanged();
				}
			}
		}

		private bool _toolIsConnected;
		/// <summary>
		/// Starts from the tool's details and falls back to its display name. With no tool, the
		/// builder starts empty and the text is ": " followed by the disconnected message.
		/// </summary>
		public string HeartBeatToolTip
		{
			get
			{
				var sb = new StringBuilder(SelectedTool?.DisplayDetails ?? SelectedTool?.DisplayName);
				sb.Append(": ");
				if (ToolIsConnected)
				{
					sb.Append(UITranslator.GetString(InspireStringEnums.InspireStringKeys.Tesla_ToolConnectedMessage));
				}
				else
				{
					sb.Append(UITranslator.GetString(InspireStringEnums.InspireStringKeys.Tesla_ToolDisconnectedMessage));
				}
				return sb.ToString();
			}
		}
		/// <summary>
		/// Changed only by _remTool_ConnectionStatusChanged on the UI thread. Every command that
		/// depends on the tool link is re-checked, and the tooltip changes with it.
		/// </summary>
		public bool ToolIsConnected
		{
			get => _toolIsConnected;
			set
			{
				if (_toolIsConnected != value)
				{
					_toolIsConnected = value;

					RaisePropertyChanged(() => ToolIsConnected);
					RaisePropertyChanged(() => HeartBeatToolTip);
					_startCalibrationCommand?.FireCanExecuteChanged();
					_stopCalibrationCommand?.FireCanExecuteChanged();
					_startUnaidedMeasurementCommand?.FireCanExecuteChanged();
					_stopUnaidedMeasurementCommand?.FireCanExecuteChanged();
					_startAidedMeasurementCommand?.FireCanExecuteChanged();
					_stopAidedMeasurementCommand?.FireCanExecuteChanged();
					_navigateToSetupCommand?.FireCanExecuteChanged();
					_navigateToCalibrationCommand?.FireCanExecuteChanged();
					_navigateToUnaidedCommand?.FireCanExecuteChanged();
					_navigateToAidedCommand?.FireCanExecuteChanged();
					_navigateToFinishCommand?.FireCanExecuteChanged();
					_previousCommand?.FireCanExecuteChanged();
					_nextCommand?.FireCanExecuteChanged();
					_cancelCommand?.FireCanExecuteChanged();
				}
			}
		}

		/// <summary>
		/// False for tools that can only verify. Those tools can still reach Unaided through the
		/// pseudo-calibration paths in the launch and calibration handlers.
		/// </summary>
		public bool ToolSupportsFullCalibration => SelectedTool != null && SelectedTool.CalibrationCapability == RemToolCalibrationCapability.Calibration;

		public bool ToolSupportsUnaidedMeasurement => SelectedTool != null && SelectedTool.SupportsUnaidedMeasurement;

		private bool _isSystemPrepared;
		/// <summary>
		/// Becomes true only when the launch operation completes. It is cleared by a new tool or by
		/// a critical error during Setup. Calibration, Unaided and Finish navigation, Next and
		/// Cancel all depend on it.
		/// </summary>
		public bool IsSystemPrepared
		{
			get => _isSystemPrepared;
			set
			{
				if (_isSystemPrepared != value)
				{
					_isSystemPrepared = value;

					RaisePropertyChanged(() => IsSystemPrepared);
					_navigateToCalibrationCommand.FireCanExecuteChanged();
					_navigateToUnaidedCommand.FireCanExecuteChanged();
					_navigateToAidedCommand.FireCanExecuteChanged();
					_navigateToFinishCommand.FireCanExecuteChanged();
					_nextCommand.FireCanExecuteChanged();
					_cancelCommand.FireCanExecuteChanged();
				}
			}
		}

		public BinauralValuesControlViewModel FittingFormulaViewModel
		{
			get => _fittingFormulaViewModel;
			private set
			{
				_fittingFormulaViewModel = value;
				RaisePropertyChanged(() => FittingFormulaViewModel);
			}
		}
		private BinauralValuesControlViewModel _fittingFormulaViewModel;

		/// <summary>
		/// Builds a new one-row, one-column binaural view model on every call instead of updating
		/// the old one, mapping each side's formula to its list item. A side outside CurrentSide is
		/// marked as not existing, but its value is still looked up.
		/// </summary>
		private void RefreshFittingFormula()
		{
			var sh = new SideHelper(CurrentSide);

			FittingFormulaViewModel = new BinauralValuesControlViewModel(null, null)
			{
				RowName = "FittingFormula"
			};

			FittingFormulaViewModel.Items.Add(new BinauralValuesControlItem()
			{
				ColumnName = "Settings",
				RightValue = FittingFormulaListManager.Instance.GetFittingFormulaItem(_RightFI.ModelAndTargetParameters.FittingFormula),
				LeftValue = FittingFormulaListManager.Instance.GetFittingFormulaItem(_LeftFI.ModelAndTargetParameters.FittingFormula),
				RightTemplateName = "StringValueTemplate",
				LeftTemplateName = "StringValueTemplate",
				RightValueExists = sh.IsSideIncluded(Side.Right),
				LeftValueExists = sh.IsSideIncluded(Side.Left)
			});
		}

		public BinauralValuesControlViewModel ExperienceLevelStatusViewModel
		{
			get => _experienceLevelStatusViewModel;
			private set
			{
				_experienceLevelStatusViewModel = value;
				RaisePropertyChanged(() => ExperienceLevelStatusViewModel);
			}
		}
		private BinauralValuesControlViewModel _experienceLevelStatusViewModel;

		/// <summary>
		/// Checks every supported side, not just the current one, and stops at the first side with
		/// the feature on. A side without an instrument counts as off.
		/// </summary>
		public bool IsAutoAcclimatizationOnForAnySide
		{
			get
			{
				foreach (var side in new SideHelper(SupportedSide).SingleSideIterator)
				{
					if (IsAutoAcclimatizationOn(GetInstrument(side).Instrument))
					{
						return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// The feature must be both defined for the instrument and switched on. A null instrument
		/// gives false before its definition is touched.
		/// </summary>
		private bool IsAutoAcclimatizationOn(IAudiologyInstrument ai)
		{
			return ai != null &&
				ai.Definition.SupportsAudiologyFeature(AudiologyFeature.AutoAcclimatization) &&
				ai.GetFeature<IAutoAcclimatizationFeature>().IsAutoAcclimatizationOn;
		}

		/// <summary>
		/// As a side effect, stores the side's current level position in
		/// _initialExperienceLevelPositions so ExecuteOk can write it back. The highest position (5
		/// with the ExpertPlus feature, 3 otherwise) is shown as Off. For example, a non-ExpertPlus
		/// aid at position 3 shows Off, and at position 1 it shows its performance text.
		/// </summary>
		private string GetExperienceManagerLevelStatus(IAudiologyInstrument ai, Side side)
		{
			// If the instrument isn't connected, the instrument is null.
			if (ai == null)
				return null;

			var ema_adjustment = ai.Adjustments["ExperienceManagerLevel"];
			if (ema_adjustment == null)
				return null;

			_initialExperienceLevelPositions.SetValue(side, ema_adjustment.Position);

			var max_level = ai.Definition.SupportsAudiologyFeature(AudiologyFeature.ExperienceManagerExpertPlus) ? 5 : 3;

			// If the experience manager level is set to UNC/Disabled, set the status appropriately.
			if (ema_adjustment.Position == max_level)
				return UITranslator.GetString(InspireStringEnums.InspireStringKeys.SettingsPageOptions_Off);

			return ema_adjustment.PerformanceString;
		}

		/// <summary>
		/// The checks run in order. An unsupported experience manager gives the not-applicable
		/// text, and auto-acclimatization being on gives the On text. Only otherwise is the level
		/// read, and that is the only path that records the initial position.
		/// </summary>
		private string GetExperienceLevelStatus(IAudiologyInstrument ai, Side side)
		{
			string Unknown = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Common_NotApplicable);
			string On = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Tesla_AutoAcclimatizationOn_Message);

			if (!BirthDateManager.IsExperienceManagerSupported())
				return Unknown;

			if (!IsAutoAcclimatizationOn(ai))
				return GetExperienceManagerLevelStatus(ai, side);

			return On;
		}

		/// <summary>
		/// Reading the statuses again stores the positions again on every refresh, so OK restores
		/// the positions seen at the latest refresh.
		/// </summary>
		private void RefreshExperienceLevelStatus()
		{
			var sh = new SideHelper(CurrentSide);

			ExperienceLevelStatusViewModel = new BinauralValuesControlViewModel(null, null)
			{
				RowName = "ExperienceLevel"
			};

			ExperienceLevelStatusViewModel.Items.Add(new BinauralValuesControlItem()
			{
				ColumnName = "Settings",
				RightValue = GetExperienceLevelStatus(_RightFI.Instrument, Side.Right),
				LeftValue = GetExperienceLevelStatus(_LeftFI.Instrument, Side.Left),
				RightTemplateName = "StringValueTemplate",
				LeftTemplateName = "StringValueTemplate",
				RightValueExists = sh.IsSideIncluded(Side.Right),
				LeftValueExists = sh.IsSideIncluded(Side.Left)
			});
		}

		/// <summary>
		/// -1 marks a side whose position was never recorded; SetInitialExperienceLevelPositions
		/// skips such sides.
		/// </summary>
		private GenericPair<int> _initialExperienceLevelPositions = new GenericPair<int>(-1, -1);
		/// <summary>
		/// Writes the recorded positions back to the current sides' instruments. ExecuteOk calls it
		/// before requesting the close.
		/// </summary>
		private void SetInitialExperienceLevelPositions()
		{
			foreach (var side in new SideHelper(CurrentSide).SingleSideIterator)
			{
				var position = _initialExperienceLevelPositions.GetValue(side);
				if (position != -1)
				{
					GetInstrument(side).Instrument.Adjustments["ExperienceManagerLevel"].Position = position;
				}
			}
		}

		public BinauralValuesControlViewModel AcousticOptionsViewModel
		{
			get => _acousticOptionsViewModel;
			private set
			{
				_acousticOptionsViewModel = value;
				RaisePropertyChanged(() => AcousticOptionsViewModel);
			}
		}
		private BinauralValuesControlViewModel _acousticOptionsViewModel;

		/// <summary>
		/// Non-earbud options are described by their vent and earbuds by their size; small and
		/// extra-small share one label. Any other vent or earbud value throws, and the exception
		/// passes out of RefreshAdjustmentViewModels.
		/// </summary>
		private string GetAcousticOption(FittingInstrument fi)
		{
			// If the instrument isn't connected, the instrument is null.
			if (fi.Instrument == null)
				return null;

			// Which vent type?
			var activeAcousticOption = fi.AcousticOptionSideManager.SelectedAcousticOption;
			if (fi.AcousticOptionSideManager.SelectedAcousticOption.EarpieceType != EarpieceType.Earbud)
			{
				switch (activeAcousticOption.Vent)
				{
					case ModelingVent.FullShell:
						return UITranslator.GetString(InspireStringEnums.InspireStringKeys.TinnitusSoundGenerator_NoVent);
					case ModelingVent.Occlusion:
						return UITranslator.GetString(InspireStringEnums.InspireStringKeys.SetupPage_Occlusion);
					case ModelingVent.Open:
						return UITranslator.GetString(InspireStringEnums.InspireStringKeys.SetupPage_Open);
					case ModelingVent.Vented:
						return UITranslator.GetString(InspireStringEnums.InspireStringKeys.SetupPage_Vent);
					default:
						throw new Exception("Unexpected vent type!");
				}
			}

			// ... earbud size
			switch (activeAcousticOption.EarbudType)
			{
				case EarbudType.Small:
				case EarbudType.XSmall:
					return UITranslator.GetString(InspireStringEnums.InspireStringKeys.SetupPage_SmallEarbud);
				case EarbudType.NFMI:
					return UITranslator.GetString(InspireStringEnums.InspireStringKeys.SetupPage_NFMIEarbud);
				case EarbudType.Medium:
					return UITranslator.GetString(InspireStringEnums.InspireStringKeys.SetupPage_MediumEarbud);
				default:
					throw new Exception("Unexpected earbud type!");
			}
		}

		private void RefreshAcousticOptions()
		{
			var sh = new SideHelper(CurrentSide);

			AcousticOptionsViewModel = new BinauralValuesControlViewModel(null, null)
			{
				RowName = "AcousticOptions"
			};

			AcousticOptionsViewModel.Items.Add(new BinauralValuesControlItem()
			{
				ColumnName = "Settings",
				RightValue = GetAcousticOption(_RightFI),
				LeftValue = GetAcousticOption(_LeftFI),
				RightTemplateName = "StringValueTemplate",
				LeftTemplateName = "StringValueTemplate",
				RightValueExists = sh.IsSideIncluded(Side.Right),
				LeftValueExists = sh.IsSideIncluded(Side.Left)
			});
		}

		/// <summary>
		/// Lists the label and value pairs built in the constructor, for a selector bound to
		/// SelectedMaxSoundLevel.
		/// </summary>
		public IEnumerable<KeyValuePair<string, int>> MaxSoundLevels => _maxSoundLevelValues;
		private Dictionary<string, int> _maxSoundLevelValues;

		/// <summary>
		/// Starts from the saved preference, and each change is written back as a pending
		/// preference. The value goes into the aided operation's parameters when a measurement
		/// starts.
		/// </summary>
		private int _selectedMaxSoundLevel = UserPreferencesManagerProxy.Manager.GetIntPreference(UserPreference.TeslaMaxSoundLevel);
		public int SelectedMaxSoundLevel
		{
			get => _selectedMaxSoundLevel;
			set
			{
				if (_selectedMaxSoundLevel != value)
				{
					_selectedMaxSoundLevel = value;

					RaisePropertyChanged(() => SelectedMaxSoundLevel);
					UserPreferencesManagerProxy.Manager.SetPendingIntPreference(UserPreference.TeslaMaxSoundLevel, _selectedMaxSoundLevel);
				}
			}
		}

		/// <summary>
		/// Finds the label whose value equals the selection. If no label matches, the label stays
		/// empty and the tooltip ends with a bare new line.
		/// </summary>
		public string MaxSoundLevelToolTip
		{
			get
			{
				var maxSoundLevelString = string.Empty;
				foreach (var entry in MaxSoundLevels)
				{
					if (entry.Value == SelectedMaxSoundLevel)
					{
						maxSoundLevelString = entry.Key;
						break;
					}
				}

				return UITranslator.GetString(InspireStringEnums.InspireStringKeys.Tesla_MaximumSoundLevel_ToolTip) + System.Environment.NewLine + maxSoundLevelString;
			}
		}

		private bool _showInputLevelsPopup;
		public bool ShowInputLevelsPopup
		{
			get => _showInputLevelsPopup;
			set
			{
				if (_showInputLevelsPopup != value)
				{
					_showInputLevelsPopup = value;
					RaisePropertyChanged(() => ShowInputLevelsPopup);
				}
			}
		}

		/// <summary>
		/// Only opens the popup; closing depends on whatever binds ShowInputLevelsPopup back to
		/// false.
		/// </summary>
		public DelegateCommand ShowInputLevelsCommand => _showInputLevelsPopupCommand ?? (_showInputLevelsPopupCommand = new DelegateCommand(obj => { ShowInputLevelsPopup = true; }));
		DelegateCommand _showInputLevelsPopupCommand;

		/// <summary>
		/// The second line lists the levels to be measured. Medium is always listed; soft and loud
		/// are listed only when enabled and above zero. For example, with soft off and loud on, it
		/// reads the medium text, a comma, then the loud text.
		/// </summary>
		public string InputLevelsToolTip
		{
			get
			{
				// The last input level is a bit special, hence why it is appended later on.
				var sb = new StringBuilder();
				sb.Append(UITranslator.GetString(InspireStringEnums.InspireStringKeys.Tesla_MeasurementLevels_ToolTip));
				sb.Append(Environment.NewLine);
				if (MeasureSoft)
				{
					sb.Append(MeasureSoftContent);
					sb.Append(", ");
				}
				sb.Append(MeasureMediumContent);
				if (MeasureLoud)
				{
					sb.Append(", ");
					sb.Append(MeasureLoudContent);
				}

				return sb.ToString();
			}
		}

		#region Input Levels

		/// <summary>
		/// Supplies the default levels when no tool provides its own. The soft, medium and loud
		/// values are read through a cast to the target-access facade.
		/// </summary>
		private TargetTabUserPreferencesFacade _targetTabUserPreferencesFacade = new TargetTabUserPreferencesFacade();
		/// <summary>
		/// Preference levels, read on first use and kept for the life of the view model.
		/// </summary>
		private int? _targetLevelSoft;
		private int? _targetLevelMedium;
		private int? _targetLevelLoud;

		/// <summary>
		/// The getter also requires a positive soft level, so a tool that reports 0 turns soft
		/// measurement off while the saved preference is left as it was. The setter compares only
		/// the stored flag.
		/// </summary>
		public bool MeasureSoft
		{
			get => _measureSoft && TargetLevelSoft > 0;
			set
			{
				if (_measureSoft != value)
				{
					_measureSoft = value;

					RaisePropertyChanged(() => MeasureSoft);
					RaisePropertyChanged(() => InputLevelsToolTip);
					SetResponseAndTargetCurveVisibility(RightFittingGraphViewModel);
					SetResponseAndTargetCurveVisibility(LeftFittingGraphViewModel);
					UserPreferencesManagerProxy.Manager.SetPendingBoolPreference(UserPreference.TeslaMeasureSoft, _measureSoft);
				}
			}
		}
		/// <summary>
		/// Preference value, read once at construction.
		/// </summary>
		private bool _measureSoft = UserPreferencesManagerProxy.Manager.GetBoolPreference(UserPreference.TeslaMeasureSoft);
		public string MeasureSoftContent => TargetLevelSoft.ToString(CultureInfo.InvariantCulture) + " " + UITranslator.GetString(InspireStringEnums.InspireStringKeys.Common_UnitsAudiology);
		public bool IsSoftVisible => TargetLevelSoft > 0;
		/// <summary>
		/// When the selected tool has an InputLevels table, its level always wins. Otherwise the
		/// preference level is read once and cached.
		/// </summary>
		private int TargetLevelSoft
		{
			get
			{
				if (_selectedTool != null && _selectedTool.InputLevels != null)
				{
					return _selectedTool.InputLevels[InputLevel.Soft];
				}
				else
				{
					if (_targetLevelSoft == null)
					{
						_targetLevelSoft = ((TargetAccessUserPreferencesFacade)_targetTabUserPreferencesFacade).TargetLevelSoft;
					}
					return (int)_targetLevelSoft;
				}
			}
		}

		public string MeasureMediumContent => TargetLevelMedium.ToString(CultureInfo.InvariantCulture) + " " + UITranslator.GetString(InspireStringEnums.InspireStringKeys.Common_UnitsAudiology);
		/// <summary>
		/// Same lookup as TargetLevelSoft, for the average level. This level has no toggle and is
		/// always listed, shown and measured.
		/// </summary>
		private int TargetLevelMedium
		{
			get
			{
				if (_selectedTool != null && _selectedTool.InputLevels != null)
				{
					return _selectedTool.InputLevels[InputLevel.Average];
				}
				else
				{
					if (_targetLevelMedium == null)
					{
						_targetLevelMedium = ((TargetAccessUserPreferencesFacade)_targetTabUserPreferencesFacade).TargetLevelMedium;
					}
					return (int)_targetLevelMedium;
				}
			}
		}

		/// <summary>
		/// Works like MeasureSoft for the loud level, with its own preference.
		/// </summary>
		public bool MeasureLoud
		{
			get => _measureLoud && TargetLevelLoud > 0;
			set
			{
				if (_measureLoud != value)
				{
					_measureLoud = value;

					RaisePropertyChanged(() => MeasureLoud);
					RaisePropertyChanged(() => InputLevelsToolTip);
					SetResponseAndTargetCurveVisibility(RightFittingGraphViewModel);
					SetResponseAndTargetCurveVisibility(LeftFittingGraphViewModel);
					UserPreferencesManagerProxy.Manager.SetPendingBoolPreference(UserPreference.TeslaMeasureLoud, _measureLoud);
				}
			}
		}
		private bool _measureLoud = UserPreferencesManagerProxy.Manager.GetBoolPreference(UserPreference.TeslaMeasureLoud);
		public string MeasureLoudContent => TargetLevelLoud.ToString(CultureInfo.InvariantCulture) + " " + UITranslator.GetString(InspireStringEnums.InspireStringKeys.Common_UnitsAudiology);
		public bool IsLoudVisible => TargetLevelLoud > 0;
		private int TargetLevelLoud
		{
			get
			{
				if (_selectedTool != null && _selectedTool.InputLevels != null)
				{
					return _selectedTool.InputLevels[InputLevel.Loud];
				}
				else
				{
					if (_targetLevelLoud == null)
					{
						_targetLevelLoud = ((TargetAccessUserPreferencesFacade)_targetTabUserPreferencesFacade).TargetLevelLoud;
					}
					return (int)_targetLevelLoud;
				}
			}
		}

		#endregion

		private string _setupStatus;
		/// <summary>
		/// A set from a worker thread is posted again to the UI thread, so the field and its
		/// notification change only there. While the tool's connection status is unknown, the
		/// getter returns the connection-lost override instead of the stored text, and the stored
		/// text is kept.
		/// </summary>
		public string SetupStatus
		{
			get => _stepStatusOverride ?? _setupStatus;
			set
			{
				if (_beginInvoke.InvokeRequired)
				{
					_beginInvoke.BeginInvoke(() => SetupStatus = value);
				}
				else
				{
					_setupStatus = value;
					RaisePropertyChanged(() => SetupStatus);
				}
			}
		}

		private bool _setupSuccessful;
		/// <summary>
		/// While the connection-lost override is set, the value shown is forced to false.
		/// </summary>
		public bool SetupSuccessful
		{
			get => _stepSuccessfulOverride ?? _setupSuccessful;
			set
			{
				if (_setupSuccessful != value)
				{
					_setupSuccessful = value;
					RaisePropertyChanged(() => SetupSuccessful);
				}
			}
		}

		/// <summary>
		/// Replaced as a whole by _remTool_CalibrationOperation_DataReceived with the list the tool
		/// sent. There is no equality check, so every assignment notifies.
		/// </summary>
		public SortedList<int, double> RightProbeTubeCalibrationPoints
		{
			get => _rightProbeTubeCalibrationPoints;
			set
			{
				_rightProbeTubeCalibrationPoints = value;
				RaisePropertyChanged(() => RightProbeTubeCalibrationPoints);
			}
		}
		private SortedList<int, double> _rightProbeTubeCalibrationPoints = new SortedList<int, double>();

		public SortedList<int, double> LeftProbeTubeCalibrationPoints
		{
			get => _leftProbeTubeCalibrationPoints;
			set
			{
				_leftProbeTubeCalibrationPoints = value;
				RaisePropertyChanged(() => LeftProbeTubeCalibrationPoints);
			}
		}
		private SortedList<int, double> _leftProbeTubeCalibrationPoints = new SortedList<int, double>();

		private bool _isProbeTubeCalibrationRunning;
		/// <summary>
		/// While true, it blocks step navigation and Previous/Next. It also blocks Cancel unless a
		/// critical error or a lost tool link applies. ExecuteStartCalibration sets it, and the
		/// calibration state handler clears it.
		/// </summary>
		public bool IsProbeTubeCalibrationRunning
		{
			get => _isProbeTubeCalibrationRunning;
			set
			{
				if (_isProbeTubeCalibrationRunning != value)
				{
					_isProbeTubeCalibrationRunning = value;

					RaisePropertyChanged(() => IsProbeTubeCalibrationRunning);
					_startCalibrationCommand.FireCanExecuteChanged();
					_stopCalibrationCommand.FireCanExecuteChanged();

					_navigateToSetupCommand.FireCanExecuteChanged();
					_navigateToCalibrationCommand.FireCanExecuteChanged();
					_navigateToUnaidedCommand.FireCanExecuteChanged();
					_navigateToAidedCommand.FireCanExecuteChanged();
					_navigateToFinishCommand.FireCanExecuteChanged();
					_previousCommand.FireCanExecuteChanged();
					_nextCommand.FireCanExecuteChanged();
					_cancelCommand.FireCanExecuteChanged();
				}
			}
		}

		private bool _probeTubeCalibrationHasWarning;
		/// <summary>
		/// With no override, the stored flag is returned. With the connection-lost override
		/// (false), the negation makes the warning show as true.
		/// </summary>
		public bool ProbeTubeCalibrationHasWarning
		{
			get => _stepSuccessfulOverride == null ? _probeTubeCalibrationHasWarning : !_stepSuccessfulOverride ?? false;
			set
			{
				if (_probeTubeCalibrationHasWarning != value)
				{
					_probeTubeCalibrationHasWarning = value;
					RaisePropertyChanged(() => ProbeTubeCalibrationHasWarning);
				}
			}
		}

		private bool? _probeTubeCalibrationSuccessful;
		/// <summary>
		/// Null while a calibration runs or before any result, which
		/// CanExecuteNavigateToUnaidedCommand treats as not successful. Unlike the other step
		/// results, it has no connection override.
		/// </summary>
		public bool? ProbeTubeCalibrationSuccessful
		{
			get => _probeTubeCalibrationSuccessful;
			set
			{
				if (_probeTubeCalibrationSuccessful != value)
				{
					_probeTubeCalibrationSuccessful = value;

					RaisePropertyChanged(() => ProbeTubeCalibrationSuccessful);
					_navigateToUnaidedCommand.FireCanExecuteChanged();
					_nextCommand.FireCanExecuteChanged();
				}
			}
		}

		private string _calibrationStatus;
		public string CalibrationStatus
		{
			get => _stepStatusOverride ?? _calibrationStatus;
			set
			{
				if (_beginInvoke.InvokeRequired)
				{
					_beginInvoke.BeginInvoke(() => CalibrationStatus = value);
				}
				else
				{
					_calibrationStatus = value;
					RaisePropertyChanged(() => CalibrationStatus);
				}
			}
		}

		/// <summary>
		/// The latest unaided curves from the tool. ProcessREUGCurves turns them into the REUG
		/// curves it checks against tolerance and saves.
		/// </summary>
		public SortedList<int, double> RightUnaidedPoints
		{
			get => _rightUnaidedPoints;
			set
			{
				_rightUnaidedPoints = value;
				RaisePropertyChanged(() => RightUnaidedPoints);
			}
		}
		private SortedList<int, double> _rightUnaidedPoints = new SortedList<int, double>();

		public SortedList<int, double> LeftUnaidedPoints
		{
			get => _leftUnaidedPoints;
			set
			{
				_leftUnaidedPoints = value;
				RaisePropertyChanged(() => LeftUnaidedPoints);
			}
		}
		private SortedList<int, double> _leftUnaidedPoints = new SortedList<int, double>();

		/// <summary>
		/// Each side's model average REUG curve, loaded in SetActive for the supported sides.
		/// </summary>
		public SortedList<int, double> RightAverageREUGPoints
		{
			get => _rightAverageREUGPoints;
			set
			{
				_rightAverageREUGPoints = value;
				RaisePropertyChanged(() => RightAverageREUGPoints);
			}
		}
		private SortedList<int, double> _rightAverageREUGPoints;

		public SortedList<int, double> LeftAverageREUGPoints
		{
			get => _leftAverageREUGPoints;
			set
			{
				_leftAverageREUGPoints = value;
				RaisePropertyChanged(() => LeftAverageREUGPoints);
			}
		}
		private SortedList<int, double> _leftAverageREUGPoints;

		private bool _isUnaidedMeasurementRunning;
		/// <summary>
		/// Stays true through an automatic repeat of the unaided measurement, because the state
		/// handler returns before clearing it when it restarts the operation.
		/// </summary>
		public bool IsUnaidedMeasurementRunning
		{
			get => _isUnaidedMeasurementRunning;
			set
			{
				if (_isUnaidedMeasurementRunning != value)
				{
					_isUnaidedMeasurementRunning = value;

					RaisePropertyChanged(() => IsUnaidedMeasurementRunning);
					_startUnaidedMeasurementCommand.FireCanExecuteChanged();
					_stopUnaidedMeasurementCommand.FireCanExecuteChanged();

					_navigateToSetupCommand.FireCanExecuteChanged();
					_navigateToCalibrationCommand.FireCanExecuteChanged();
					_navigateToUnaidedCommand.FireCanExecuteChanged();
					_navigateToAidedCommand.FireCanExecuteChanged();
					_navigateToFinishCommand.FireCanExecuteChanged();
					_previousCommand.FireCanExecuteChanged();
					_nextCommand.FireCanExecuteChanged();
					_cancelCommand.FireCanExecuteChanged();
				}
			}
		}

		private bool? _unaidedMeasurementSuccessful;
		/// <summary>
		/// Also set true with no measurement at all when the tool cannot measure unaided and
		/// ExecuteNavigateToUnaidedCommand saves the model's average REUG instead.
		/// </summary>
		public bool? UnaidedMeasurementSuccessful
		{
			get => _stepSuccessfulOverride ?? _unaidedMeasurementSuccessful;
			set
			{
				if (_unaidedMeasurementSuccessful != value)
				{
					_unaidedMeasurementSuccessful = value;

					RaisePropertyChanged(() => UnaidedMeasurementSuccessful);
					_navigateToAidedCommand.FireCanExecuteChanged();
					_nextCommand.FireCanExecuteChanged();
				}
			}
		}

		private string _unaidedStatus;
		public string UnaidedStatus
		{
			get => _stepStatusOverride ?? _unaidedStatus;
			set
			{
				if (_beginInvoke.InvokeRequired)
				{
					_beginInvoke.BeginInvoke(() => UnaidedStatus = value);
				}
				else
				{
					_unaidedStatus = value;
					RaisePropertyChanged(() => UnaidedStatus);
				}
			}
		}

		public FittingGraphViewModel RightFittingGraphViewModel { get; set; }
		public FittingGraphViewModel LeftFittingGraphViewModel { get; set; }
		/// <summary>
		/// Muting goes through the context's instruments, not the per-side fitting instruments used
		/// elsewhere here.
		/// </summary>
		public MuteSideManager RightMuteSideManager => _FittingViewModelContext.RightInstrument.MuteSideManager;
		public MuteSideManager LeftMuteSideManager => _FittingViewModelContext.LeftInstrument.MuteSideManager;

		private bool _isAidedMeasurementRunning;
		public bool IsAidedMeasurementRunning
		{
			get => _isAidedMeasurementRunning;
			set
			{
				if (_isAidedMeasurementRunning != value)
				{
					_isAidedMeasurementRunning = value;

					RaisePropertyChanged(() => IsAidedMeasurementRunning);
					_startAidedMeasurementCommand.FireCanExecuteChanged();
					_stopAidedMeasurementCommand.FireCanExecuteChanged();

					_navigateToSetupCommand.FireCanExecuteChanged();
					_navigateToCalibrationCommand.FireCanExecuteChanged();
					_navigateToUnaidedCommand.FireCanExecuteChanged();
					_navigateToAidedCommand.FireCanExecuteChanged();
					_navigateToFinishCommand.FireCanExecuteChanged();
					_previousCommand.FireCanExecuteChanged();
					_nextCommand.FireCanExecuteChanged();
					_cancelCommand.FireCanExecuteChanged();
				}
			}
		}

		private bool? _aidedMeasurementSuccessful;
		/// <summary>
		/// Controls access to Finish. Only the aided state handler sets it, and a new aided
		/// measurement resets it to null.
		/// </summary>
		public bool? AidedMeasurementSuccessful
		{
			get => _stepSuccessfulOverride ?? _aidedMeasurementSuccessful;
			set
			{
				if (_aidedMeasurementSuccessful != value)
				{
					_aidedMeasurementSuccessful = value;

					RaisePropertyChanged(() => AidedMeasurementSuccessful);
					_navigateToFinishCommand.FireCanExecuteChanged();
					_nextCommand.FireCanExecuteChanged();
				}
			}
		}

		private string _aidedStatus;
		public string AidedStatus
		{
			get => _stepStatusOverride ?? _aidedStatus;
			set
			{
				if (_beginInvoke.InvokeRequired)
				{
					_beginInvoke.BeginInvoke(() => AidedStatus = value);
				}
				else
				{
					_aidedStatus = value;
					RaisePropertyChanged(() => AidedStatus);
				}
			}
		}

		private bool _hasCriticalError;
		/// <summary>
		/// Raises no PropertyChanged; it only re-checks commands. Once true, it blocks every step
		/// command and every start and stop action, and makes Cancel always available. Only the
		/// unaided and aided error handlers can set it back to false.
		/// </summary>
		public bool HasCriticalError
		{
			get => _hasCriticalError;
			set
			{
				if (_hasCriticalError != value)
				{
					_hasCriticalError = value;

					_navigateToSetupCommand.FireCanExecuteChanged();
					_navigateToCalibrationCommand.FireCanExecuteChanged();
					_navigateToUnaidedCommand.FireCanExecuteChanged();
					_navigateToAidedCommand.FireCanExecuteChanged();
					_navigateToFinishCommand.FireCanExecuteChanged();
					_startCalibrationCommand.FireCanExecuteChanged();
					_stopCalibrationCommand.FireCanExecuteChanged();
					_startUnaidedMeasurementCommand.FireCanExecuteChanged();
					_stopUnaidedMeasurementCommand.FireCanExecuteChanged();
					_startAidedMeasurementCommand.FireCanExecuteChanged();
					_stopAidedMeasurementCommand.FireCanExecuteChanged();
					_previousCommand.FireCanExecuteChanged();
					_nextCommand.FireCanExecuteChanged();
					_cancelCommand.FireCanExecuteChanged();
				}
			}
		}

		/// <summary>
		/// Both are set together from the tool's connection status. While the status is Unknown,
		/// they override every step's status text and result. They return to null on any other
		/// status.
		/// </summary>
		private bool? _stepSuccessfulOverride;
		private string _stepStatusOverride;

		/// <summary>
		/// Aided responses per level. The first set fills as the initial measurements complete and
		/// is checked against tolerance. The second set is created after the check passes, filled
		/// by the verification measurements, and stored on Complete.
		/// </summary>
		private IDictionary<InputLevel, SortedList<int, double>> _rightMeasuredResponsesAfterFirstMeasurement;
		private IDictionary<InputLevel, SortedList<int, double>> _leftMeasuredResponsesAfterFirstMeasurement;
		private IDictionary<InputLevel, SortedList<int, double>> _rightMeasuredResponsesAfterSecondMeasurement;
		private IDictionary<InputLevel, SortedList<int, double>> _leftMeasuredResponsesAfterSecondMeasurement;

		/// <summary>
		/// Texts drawn over each side's graph. They are rebuilt by the disconnected-watermark
		/// refresh and are empty when the side can be reached.
		/// </summary>
		public string[] RightWatermarks { get; set; }
		public string[] LeftWatermarks { get; set; }

		/// <summary>
		/// Graph controls set by the view. After a completed aided measurement they are rendered to
		/// PNG; the legend is rendered only if the control is a FittingGraph.
		/// </summary>
		public UserControl RightGraph { get; set; }
		public UserControl LeftGraph { get; set; }

		#endregion

		#region Commands

		#region NavigateToSetupCommand

		/// <summary>
		/// Each command is created the first time its property is read and then kept in its field;
		/// the state setters re-check commands through those fields.
		/// </summary>
		public ICommand NavigateToSetupCommand => _navigateToSetupCommand ?? (_navigateToSetupCommand = new DelegateCommand(ExecuteNavigateToSetupCommand, CanExecuteNavigateToSetupCommand));
		private DelegateCommand _navigateToSetupCommand;

		/// <summary>
		/// A simulated tool skips the connection and error checks and only needs no running
		/// operation. A real tool also needs every current side connected, the tool connected and
		/// no critical error.
		/// </summary>
		private bool CanExecuteNavigateToSetupCommand(object o)
		{
			if (SelectedTool == null)
				return false;

			if (SelectedTool.IsSimulated)
				return !IsProbeTubeCalibrationRunning && !IsUnaidedMeasurementRunning && !IsAidedMeasurementRunning;

			if (IsAnySideInCurrentSideDisconnected)
				return false;

			if (!ToolIsConnected)
				return false;

			if (HasCriticalError)
				return false;

			if (IsProbeTubeCalibrationRunning || IsUnaidedMeasurementRunning || IsAidedMeasurementRunning)
				return false;

			return true;
		}

		private void ExecuteNavigateToSetupCommand(object o)
		{
			AutoRealEarHelper.LogMessage("Navigate to Setup step executed.");
			State = SetupStep;
		}

		#endregion

		#region NavigateToCalibrationCommand

		public ICommand NavigateToCalibrationCommand => _navigateToCalibrationCommand ?? (_navigateToCalibrationCommand = new DelegateCommand(ExecuteNavigateToCalibrationCommand, CanExecuteNavigateToCalibrationCommand));
		private DelegateCommand _navigateToCalibrationCommand;

		/// <summary>
		/// Same checks as Setup, plus the launch must have prepared the system.
		/// </summary>
		private bool CanExecuteNavigateToCalibrationCommand(object o)
		{
			if (SelectedTool == null)
				return false;

			if (SelectedTool.IsSimulated)
				return IsSystemPrepared &&
					!IsProbeTubeCalibrationRunning && !IsUnaidedMeasurementRunning && !IsAidedMeasurementRunning;

			if (IsAnySideInCurrentSideDisconnected)
				return false;

			if (!ToolIsConnected)
				return false;

			if (HasCriticalError)
				return false;

			if (IsProbeTubeCalibrationRunning || IsUnaidedMeasurementRunning || IsAidedMeasurementRunning)
				return false;

			return IsSystemPrepared;
		}

		/// <summary>
		/// On the first entry in each activation, a verification-only tool whose calibration
		/// already succeeded at launch moves straight on to Unaided.
		/// </summary>
		private void ExecuteNavigateToCalibrationCommand(object o)
		{
			AutoRealEarHelper.LogMessage("Navigate to Calibration step executed.");
			State = CalibrationStep;

			// The first time we are entering the Calibrate step after launching the tool for the first time, clear
			// the saved measurement per side (as there is no point in trying to transfer data from a differnt tool type).
			if (!HavePreviouslyNavigatedToCalibrationStep)
			{
				HavePreviouslyNavigatedToCalibrationStep = true;

				foreach (var side in new SideHelper(CurrentSide).SingleSideIterator)
				{
					// Only data in automatic mode is cleared. A side with no data manager, or in
					// another mode, keeps its stored measurement.
					var remManager = GetInstrument(side).AutoRealEarMeasurementDataManager;
					if (remManager != null && remManager.GetRealEarMeasurementMode() == RealEarMode.AutoREM)
						remManager.ClearAutoRealEarMeasurement();
				}

				// The launch handler has already marked calibration successful for such a tool, so
				// this step is passed at once. With a tool that has no unaided step, this goes on
				// to Aided.
				if (_remTool.CalibrationCapability == RemToolCalibrationCapability.Verification)
				{
					if (ProbeTubeCalibrationSuccessful != null)
						if (ProbeTubeCalibrationSuccessful == true)
							ExecuteNavigateToUnaidedCommand(o, true);
				}
			}
		}

		#endregion

		#region NavigateToUnaidedCommand

		/// <summary>
		/// Wrapped in a lambda because the execute method has an optional bNext parameter; when run
		/// from the command it always moves forward.
		/// </summary>
		public ICommand NavigateToUnaidedCommand => _navigateToUnaidedCommand ?? (_navigateToUnaidedCommand = new DelegateCommand(o => ExecuteNavigateToUnaidedCommand(o), CanExecuteNavigateToUnaidedCommand));
		private DelegateCommand _navigateToUnaidedCommand;

		/// <summary>
		/// Besides the common checks, entering Unaided needs a calibration result of true. A null
		/// result while running and a false result after failure both block it.
		/// </summary>
		private bool CanExecuteNavigateToUnaidedCommand(object o)
		{
			if (SelectedTool == null)
				return false;

			if (SelectedTool.IsSimulated)
				return IsSystemPrepared &&
					!IsProbeTubeCalibrationRunning && !IsUnaidedMeasurementRunning && !IsAidedMeasurementRunning;

			if (IsAnySideInCurrentSideDisconnected)
				return false;

			if (!ToolIsConnected)
				return false;

			if (HasCriticalError)
				return false;

			if (IsProbeTubeCalibrationRunning || IsUnaidedMeasurementRunning || IsAidedMeasurementRunning)
				return false;

			if (ProbeTubeCalibrationSuccessful != null)
				return (bool)ProbeTubeCalibrationSuccessful;
			else
				return false;
		}

		/// <summary>
		/// A tool that measures unaided simply switches State. Otherwise the step is skipped. On
		/// the first visit, each current side's model average REUG is saved as its measurement
		/// (except for simulated tools) and the step is marked successful. Then bNext chooses
		/// Aided, or Calibration when moving back.
		/// </summary>
		private void ExecuteNavigateToUnaidedCommand(object o, bool bNext = true)
		{
			AutoRealEarHelper.LogMessage("Navigate to Unaided step executed.");

			if (_remTool.SupportsUnaidedMeasurement)
			{
				State = UnaidedStep;
			}
			else
			{
				// The flag stops the model curve from being saved again when Previous and Next
				// pass through the skipped step many times.
				if (!HavePreviouslyNavigatedToUnaidedStep)
				{
					HavePreviouslyNavigatedToUnaidedStep = true;

					if (!SelectedTool.IsSimulated)
					{
						foreach (var side in CurrentSide.GetSingleSideIterator())
						{
							var fittingInstrument = GetInstrument(side);
							var reugCurve = fittingInstrument.Instrument.Model.GetAverageReugCurve();
							fittingInstrument.AutoRealEarMeasurementDataManager.SaveReug(reugCurve);
						}
					}

					UnaidedStatus = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Tesla_MeasureREUGorREST_Success_Message);
					UnaidedMeasurementSuccessful = true;
					IsUnaidedMeasurementRunning = false;
				}

				if (bNext)
				{
					ExecuteNavigateToAidedCommand(o);
				}
				else
				{
					ExecuteNavigateToCalibrationCommand(o);
				}
			}
		}

		#endregion

		#region NavigateToAidedCommand

		public ICommand NavigateToAidedCommand => _navigateToAidedCommand ?? (_navigateToAidedCommand = new DelegateCommand(ExecuteNavigateToAidedCommand, CanExecuteNavigateToAidedCommand));
		private DelegateCommand _navigateToAidedCommand;

		/// <summary>
		/// A simulated tool may go to Aided at any time, even while an operation runs; a real tool
		/// needs a successful unaided result.
		/// </summary>
		private bool CanExecuteNavigateToAidedCommand(object o)
		{
			if (SelectedTool == null)
				return false;

			if (SelectedTool.IsSimulated)
				return true;

			if (IsAnySideInCurrentSideDisconnected)
				return false;

			if (!ToolIsConnected)
				return false;

			if (HasCriticalError)
				return false;

			if (IsProbeTubeCalibrationRunning || IsUnaidedMeasurementRunning || IsAidedMeasurementRunning)
				return false;

			if (UnaidedMeasurementSuccessful != null)
				return (bool)UnaidedMeasurementSuccessful;
			else
				return false;
		}

		/// <summary>
		/// Copies the tool's three input levels into each current side's graph and overrides each
		/// level's target curve. The tool's own target wins when it has one for that side and
		/// level. Otherwise, if the tool's level differs from the preference default, the
		/// instrument's target is recomputed at the tool's levels and then reset to the defaults.
		/// State changes only after all of this.
		/// </summary>
		private void ExecuteNavigateToAidedCommand(object o)
		{
			AutoRealEarHelper.LogMessage("Navigate to Aided step executed.");

			var inputLevels = new[] { InputLevel.Soft, InputLevel.Average, InputLevel.Loud };

			// The constants give each level's slot in a three-element array, so they must be
			// distinct indices from 0 to 2 or the assignments below throw.
			var DefaultSoftInputLevel = Constants.SOFT_LEVEL_INDEX;
			var DefaultMediumInputLevel = Constants.AVERAGE_LEVEL_INDEX;
			var DefaultLoudInputLevel = Constants.LOUD_LEVEL_INDEX;

			var DefaultInputLevelCountMap = new Dictionary<InputLevel, int>
			{
				{ InputLevel.Soft, DefaultSoftInputLevel },
				{ InputLevel.Average, DefaultMediumInputLevel },
				{ InputLevel.Loud, DefaultLoudInputLevel }
			};

			// Built from the preferences on every call rather than from the cached TargetLevel
			// values. These are the levels the instrument's target is restored to.
			var DefaultInputLevels = new int[DefaultInputLevelCountMap.Count];
			DefaultInputLevels[DefaultInputLevelCountMap[InputLevel.Soft]] = ((TargetAccessUserPreferencesFacade)_targetTabUserPreferencesFacade).TargetLevelSoft;
			DefaultInputLevels[DefaultInputLevelCountMap[InputLevel.Average]] = ((TargetAccessUserPreferencesFacade)_targetTabUserPreferencesFacade).TargetLevelMedium;
			DefaultInputLevels[DefaultInputLevelCountMap[InputLevel.Loud]] = ((TargetAccessUserPreferencesFacade)_targetTabUserPreferencesFacade).TargetLevelLoud;

			var inputLevelsArray = new int[DefaultInputLevelCountMap.Count];

			foreach (var inputLevel in inputLevels)
			{
				inputLevelsArray[DefaultInputLevelCountMap[inputLevel]] = _remTool.InputLevels[inputLevel];
			}

			foreach (var side in CurrentSide.GetSingleSideIterator())
			{
				var fittingInstrument = GetInstrument(side);
				var fittingGraphViewModel = side == Side.Left ? LeftFittingGraphViewModel : RightFittingGraphViewModel;

				foreach (var inputLevel in inputLevels)
				{
					// The graph's level values follow the tool even when the target curve is left
					// as computed.
					fittingGraphViewModel.InputLevels.SetLevel(inputLevel, _remTool.InputLevels[inputLevel]);

					// Targets supplied by the tool are keyed first by level and then by side; both
					// keys must be present to use them.
					if (_remTool.Targets.ContainsKey(inputLevel) && _remTool.Targets[inputLevel].ContainsKey(side))
					{
						fittingGraphViewModel.TargetCurves.OverrideCurve(inputLevel, _remTool.Targets[inputLevel][side]);
					}
					// If the tool's input level differs from the default one, generate the target for the tool's
					// input levels ourselves, then restore the default input levels.
					else if (_remTool.InputLevels[inputLevel] != DefaultInputLevels[DefaultInputLevelCountMap[inputLevel]])
					{
						// All three levels are set even when only one differs. For example, with a
						// preference soft level of 50 and a tool soft level of 55, the soft target
						// comes from a target computed at the tool's levels. The SetInputLevels
						// call after it undoes the change so the instrument keeps its defaults.
						fittingInstrument.Target.SetInputLevels(inputLevelsArray);
						var displayCurves = CommonFittingDataFunctions.GetDisplayCurvesFromTarget(fittingInstrument.Target);

						fittingGraphViewModel.TargetCurves.OverrideCurve(inputLevel, displayCurves[inputLevel]);
						fittingInstrument.Target.SetInputLevels(DefaultInputLevels);
					}
				}
			}

			State = AidedStep;
		}

		#endregion

		#region NavigateToFinishCommand

		public ICommand NavigateToFinishCommand => _navigateToFinishCommand ?? (_navigateToFinishCommand = new DelegateCommand(ExecuteNavigateToFinishCommand, CanExecuteNavigateToFinishCommand));
		private DelegateCommand _navigateToFinishCommand;

		/// <summary>
		/// Finish needs a successful aided measurement. A simulated tool only needs the system
		/// prepared and nothing running.
		/// </summary>
		private bool CanExecuteNavigateToFinishCommand(object o)
		{
			if (SelectedTool == null)
				return false;

			if (SelectedTool.IsSimulated)
				return IsSystemPrepared &&
					!IsProbeTubeCalibrationRunning && !IsUnaidedMeasurementRunning && !IsAidedMeasurementRunning;

			if (IsAnySideInCurrentSideDisconnected)
				return false;

			if (!ToolIsConnected)
				return false;

			if (HasCriticalError)
				return false;

			if (IsProbeTubeCalibrationRunning || IsUnaidedMeasurementRunning || IsAidedMeasurementRunning)
				return false;

			if (AidedMeasurementSuccessful != null)
				return (bool)AidedMeasurementSuccessful;
			else
				return false;
		}

		private void ExecuteNavigateToFinishCommand(object o)
		{
			AutoRealEarHelper.LogMessage("Navigate to Finish step executed.");
			State = FinishStep;
		}

		#endregion

		#region ScanToolsCommand

		public ICommand ScanToolsCommand => _scanToolsCommand ?? (_scanToolsCommand = new DelegateCommand(ExecuteScanTools, CanExecuteScanTools));
		private DelegateCommand _scanToolsCommand;

		/// <summary>
		/// Scanning is blocked once a tool has been launched, so the launched tool cannot vanish
		/// from the list during the session.
		/// </summary>
		private bool CanExecuteScanTools(object o)
		{
			return !IsScanningTools && !HasToolBeenLaunched
				&& IsScanningToolsEnabled;
		}

		private void ExecuteScanTools(object o)
		{
			AutoRealEarHelper.LogMessage("Scan tools button clicked.");
			ScanTools();
		}

		#endregion

		#region StopScanToolsCommand

		public ICommand StopScanToolsCommand => _stopScanToolsCommand ?? (_stopScanToolsCommand = new DelegateCommand(ExecuteStopScanTools, CanExecuteStopScanTools));
		private DelegateCommand _stopScanToolsCommand;

		private bool CanExecuteStopScanTools(object o)
		{
			return IsScanningTools;
		}

		private void ExecuteStopScanTools(object o)
		{
			AutoRealEarHelper.LogMessage("Stop button clicked.");
			StopScanTools();
		}

		#endregion

		#region LaunchToolCommand

		public ICommand LaunchToolCommand => _launchToolCommand ?? (_launchToolCommand = new DelegateCommand(ExecuteLaunchTool, CanExecuteLaunchTool));
		private DelegateCommand _launchToolCommand;

		/// <summary>
		/// Launch needs every current side connected, a selected tool that has not been launched,
		/// and no problem reported by the tool's parameter setup.
		/// </summary>
		private bool CanExecuteLaunchTool(object o)
		{
			if (IsAnySideInCurrentSideDisconnected)
				return false;

			return SelectedTool != null && !HasToolBeenLaunched && !ToolHasInitializationProblem;
		}

		/// <summary>
		/// First warns when any current side already holds automatic real-ear data, and stops if
		/// the user answers No. It then sets the launched and setup flags in advance, moves event
		/// handlers from any earlier tool to the selected one, and starts the launch operation. The
		/// launch StateUpdated handler later replaces those flags with the real outcome.
		/// </summary>
		private void ExecuteLaunchTool(object o)
		{
			AutoRealEarHelper.LogMessage("Launch button clicked.");

			var sidesOutOfCalibration = Side.None;
			foreach (var side in new SideHelper(CurrentSide).SingleSideIterator)
			{
				var fittingInstrument = GetInstrument(side);
				var realEarMeasurementDataManager = fittingInstrument.AutoRealEarMeasurementDataManager;

				if (realEarMeasurementDataManager != null &&
					realEarMeasurementDataManager.GetRealEarMeasurementMode() == RealEarMode.AutoREM)
				{
					// Collects the affected sides into a single Side value that the message choice
					// below tests.
					sidesOutOfCalibration = sidesOutOfCalibration.AddSide(side);
				}
			}

			if (sidesOutOfCalibration != Side.None)
			{
				string out_of_calibration_message;

				// The side is named only when one side is affected in a binaural fitting;
				// otherwise a general message is used.
				if (sidesOutOfCalibration != Side.Binaural && SupportedSide == Side.Binaural)
				{
					out_of_calibration_message = string.Format(System.Globalization.CultureInfo.CurrentCulture,
						UITranslator.GetString(InspireStringEnums.InspireStringKeys.Tesla_AreNoLongerInCalibration_Message),
						(sidesOutOfCalibration == Side.Left ? UITranslator.GetString(InspireStringEnums.InspireStringKeys.Common_LeftEarInstrumentName) : UITranslator.GetString(InspireStringEnums.InspireStringKeys.Common_RightEarInstrumentName)));
				}
				else
				{
					out_of_calibration_message = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Tesla_IsNoLongerInCalibration_Message);
				}

				if (CustomMessageCore.SimpleCustomWpfMessageBox.Show(
					out_of_calibration_message +
					System.Environment.NewLine +
					System.Environment.NewLine +
					UITranslator.GetString(InspireStringEnums.InspireStringKeys.Tesla_AreNoLongerInCalibration_ContinueQuestion_Message),
						UITranslator.GetString(InspireStringEnums.InspireStringKeys.Tesla_Information_Title),
						System.Windows.Forms.MessageBoxButtons.YesNo,
						CustomMessageCore.CustomMessageBoxIcon.Warning) == CustomMessageCore.CustomMessageBoxResult.No)
					return;
			}

			// Track use of Autorem Module.
			TrackData.TrackAutoRealEarMeasurementModuleLaunched(SelectedTool.ModelName);
			
			HasToolBeenLaunched = true;
			SetupSuccessful = true;

			// Handlers of a previously launched tool are removed before _remTool is replaced, so
			// its late callbacks can no longer update this view.
			if (_remTool != null)
				DetachToolEvents();

			// Clear any error that preceded the launch.
			_lastToolError = null;

			var selectedToolMessage = "AutoRealEarViewModel.ExecuteLaunchTool: Launching the measurement tool: ";
			selectedToolMessage += SelectedTool.DisplayName;

			AutoRealEarHelper.LogMessage(selectedToolMessage);

			_remTool = SelectedTool;
			// Operations are created before AttachToolEvents subscribes to them, and events are
			// attached before Start, so no early status or state update is missed.
			_remTool.InitializeOperations();

			AttachToolEvents();

			_remTool.LaunchOperation.Reset();
			SetupStatus = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Tesla_PreparingForMatching_Message);
			// Shows the busy-but-usable cursor for an operation that can be stopped and the wait
			// cursor otherwise; each terminal state handler resets it.
			Mouse.OverrideCursor = _remTool.LaunchOperation.CanStop ? Cursors.AppStarting : Cursors.Wait;
			_remTool.LaunchOperation.Start();
		}

		/// <summary>
		/// Passes only the fitting instruments of sides that have a device, plus the target levels
		/// and the saved stimulus. The levels come from the tool's own table if it already has one,
		/// otherwise from preferences. The tool's chosen stimulus is then copied back into
		/// ToolStimulus, which saves it unless it is null.
		/// </summary>
		private void InitializeToolParameters(RemTool tool)
		{
			if (tool != null)
			{
				tool.InitializeParameters(CurrentSide,
					HasLeftDevice ? _LeftFI : null,
					HasRightDevice ? _RightFI : null,
					TargetLevelSoft,
					TargetLevelMedium,
					TargetLevelLoud,
					null,
					ToolStimulus);

				ToolStimulus = tool.Stimulus;
			}

			RaisePropertyChanged(() => ToolHasInitializationProblem);
			RaisePropertyChanged(() => ToolInitializationProblem);

			RaisePropertyChanged(() => ToolSupportedFittingFormulas);
			RaisePropertyChanged(() => ToolFittingFormula);

			RaisePropertyChanged(() => ToolSupportedStimuli);

			_launchToolCommand.FireCanExecuteChanged();

			RaisePropertyChanged(() => TargetLevelSoft);
			RaisePropertyChanged(() => TargetLevelMedium);
			RaisePropertyChanged(() => TargetLevelLoud);

			RaisePropertyChanged(() => MeasureSoftContent);
			RaisePropertyChanged(() => MeasureMediumContent);
			RaisePropertyChanged(() => MeasureLoudContent);
		}

		#region Tool Events

		/// <summary>
		/// Calibration data is subscribed only for tools that fully calibrate, and unaided events
		/// only for tools that measure unaided. DetachToolEvents tests the same two conditions, so
		/// these must not change while the tool is attached. The aided tolerance handler is a
		/// delegate that the tool calls and waits on, not an event.
		/// </summary>
		private void AttachToolEvents()
		{
			_remTool.ConnectionStatusChanged += _remTool_ConnectionStatusChanged;
			_remTool.ToolError += _remTool_ToolError;

			_remTool.LaunchOperation.StatusUpdated += _remTool_Operation_StatusUpdated;
			_remTool.LaunchOperation.StateUpdated += _remTool_LaunchOperation_StateUpdated;

			_remTool.CalibrationOperation.StatusUpdated += _remTool_Operation_StatusUpdated;
			_remTool.CalibrationOperation.StateUpdated += _remTool_CalibrationOperation_StateUpdated;
			if (_remTool.CalibrationCapability == RemToolCalibrationCapability.Calibration)
			{
				_remTool.CalibrationOperation.DataReceived += _remTool_CalibrationOperation_DataReceived;
			}

			if (_remTool.SupportsUnaidedMeasurement)
			{
				_remTool.UnaidedOperation.StatusUpdated += _remTool_Operation_StatusUpdated;
				_remTool.UnaidedOperation.StateUpdated += _remTool_UnaidedOperation_StateUpdated;
				_remTool.UnaidedOperation.DataReceived += _remTool_UnaidedOperation_DataReceived;
				// The tool decides when to mute. These handlers mute only the current side, unlike
				// the muting done by State, which covers every supported side.
				_remTool.UnaidedOperation.MuteHandler = (sender, mute) => { MuteHearingAids(mute); };
			}

			_remTool.AidedOperation.StatusUpdated += _remTool_Operation_StatusUpdated;
			_remTool.AidedOperation.StateUpdated += _remTool_AidedOperation_StateUpdated;
			_remTool.AidedOperation.DataReceived += _remTool_AidedOperation_DataReceived;
			_remTool.AidedOperation.MeasurementComplete += _remTool_AidedOperation_MeasurementComplete;
			_remTool.AidedOperation.AreWithinToleranceHandler = _remTool_AidedOperation_AreMeasurementsWithinTolerance;
			_remTool.AidedOperation.MuteHandler = (sender, mute) => { MuteHearingAids(mute); };
		}

		/// <summary>
		/// Returns at once when no tool is attached. Otherwise it undoes AttachToolEvents one
		/// subscription at a time and clears the delegates the tool calls back.
		/// </summary>
		private void DetachToolEvents()
		{
			if (_remTool == null)
				return;

			_remTool.ConnectionStatusChanged -= _remTool_ConnectionStatusChanged;
			_remTool.ToolError -= _remTool_ToolError;

			_remTool.LaunchOperation.StatusUpdated -= _remTool_Operation_StatusUpdated;
			_remTool.LaunchOperation.StateUpdated -= _remTool_LaunchOperation_StateUpdated;

			_remTool.CalibrationOperation.StatusUpdated -= _remTool_Operation_StatusUpdated;
			_remTool.CalibrationOperation.StateUpdated -= _remTool_CalibrationOperation_StateUpdated;
			if (_remTool.CalibrationCapability == RemToolCalibrationCapability.Calibration)
			{
				_remTool.CalibrationOperation.DataReceived -= _remTool_CalibrationOperation_DataReceived;
			}

			if (_remTool.SupportsUnaidedMeasurement)
			{
				_remTool.UnaidedOperation.StatusUpdated -= _remTool_Operation_StatusUpdated;
				_remTool.UnaidedOperation.StateUpdated -= _remTool_UnaidedOperation_StateUpdated;
				_remTool.UnaidedOperation.DataReceived -= _remTool_UnaidedOperation_DataReceived;
				_remTool.UnaidedOperation.MuteHandler = null;
			}

			_remTool.AidedOperation.StatusUpdated -= _remTool_Operation_StatusUpdated;
			_remTool.AidedOperation.StateUpdated -= _remTool_AidedOperation_StateUpdated;
			_remTool.AidedOperation.DataReceived -= _remTool_AidedOperation_DataReceived;
			_remTool.AidedOperation.MeasurementComplete -= _remTool_AidedOperation_MeasurementComplete;
			_remTool.AidedOperation.AreWithinToleranceHandler = null;
			_remTool.AidedOperation.MuteHandler = null;
		}

		#endregion

		#endregion

		#region StartCalibrationCommand

		public ICommand StartCalibrationCommand => _startCalibrationCommand ?? (_startCalibrationCommand = new DelegateCommand(ExecuteStartCalibration, CanExecuteStartCalibration));
		private DelegateCommand _startCalibrationCommand;

		/// <summary>
		/// Calibration can be started again from any step as long as it is not already running;
		/// State is not checked.
		/// </summary>
		private bool CanExecuteStartCalibration(object o)
		{
			if (SelectedTool == null)
				return false;

			if (HasCriticalError)
				return false;

			return (!IsProbeTubeCalibrationRunning) && (!IsAnySideInCurrentSideDisconnected) && ToolIsConnected;
		}

		/// <summary>
		/// Clears the previous result to null first, which disables navigation to Unaided until the
		/// state handler reports the outcome. It also clears the last error so that new errors and
		/// statuses are shown.
		/// </summary>
		private void ExecuteStartCalibration(object o)
		{
			AutoRealEarHelper.LogMessage("Start calibration clicked.");
			TrackData.TrackAutoRealEarProbeTubeCalibrationStarted();
			ProbeTubeCalibrationSuccessful = null;
			ProbeTubeCalibrationHasWarning = false;
			IsProbeTubeCalibrationRunning = true;
			_lastToolError = null;

			_remTool.CalibrationOperation.Reset();
			_remTool.CalibrationOperation.SetParameters(130);
			CalibrationStatus = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Tesla_AsyncFuncProgressMessage);
			Mouse.OverrideCursor = _remTool.CalibrationOperation.CanStop ? Cursors.AppStarting : Cursors.Wait;
			_remTool.CalibrationOperation.Start();
		}

		#endregion

		#region StopCalibrationCommand

		public ICommand StopCalibrationCommand => _stopCalibrationCommand ?? (_stopCalibrationCommand = new DelegateCommand(ExecuteStopCalibration, CanExecuteStopCalibration));
		private DelegateCommand _stopCalibrationCommand;

		/// <summary>
		/// Stop is offered only while the calibration runs, the tool is connected and the
		/// calibration operation itself reports that it can stop.
		/// </summary>
		private bool CanExecuteStopCalibration(object o)
		{
			var returnVal = false;
			if (HasCriticalError)
				return false;
			if (IsProbeTubeCalibrationRunning &&
				ToolIsConnected)
			{
				var caliiOp = _remTool?.CalibrationOperation;
				if (caliiOp != null)
				{
					returnVal = caliiOp.CanStop;
				}
			}

			return returnVal;
		}

		private void ExecuteStopCalibration(object o)
		{
			AutoRealEarHelper.LogMessage("Stop calibration clicked.");
			_remTool.CalibrationOperation.Stop();
		}

		#endregion

		#region StartUnaidedMeasurementCommand

		public ICommand StartUnaidedMeasurementCommand => _startUnaidedMeasurementCommand ?? (_startUnaidedMeasurementCommand = new DelegateCommand(ExecuteStartUnaidedMeasurementCommand, CanExecuteStartUnaidedMeasurementCommand));
		private DelegateCommand _startUnaidedMeasurementCommand;

		private bool CanExecuteStartUnaidedMeasurementCommand(object o)
		{
			if (SelectedTool == null)
				return false;

			if (HasCriticalError)
				return false;

			return (!IsUnaidedMeasurementRunning) && (!IsAnySideInCurrentSideDisconnected) && ToolIsConnected;
		}

		/// <summary>
		/// Works like ExecuteStartCalibration for the unaided operation. The result is cleared to
		/// null, so Aided navigation stays disabled until the run ends.
		/// </summary>
		private void ExecuteStartUnaidedMeasurementCommand(object o)
		{
			AutoRealEarHelper.LogMessage("Start unaided measurement clicked.");
			TrackData.TrackAutoRealEarUnaidedMeasurementStarted();
			UnaidedMeasurementSuccessful = null;
			IsUnaidedMeasurementRunning = true;
			_lastToolError = null;

			_remTool.UnaidedOperation.Reset();
			_remTool.UnaidedOperation.SetParameters(130);
			UnaidedStatus = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Tesla_MeasureREUGorREST_StatusMessage);
			Mouse.OverrideCursor = _remTool.UnaidedOperation.CanStop ? Cursors.AppStarting : Cursors.Wait;
			_remTool.UnaidedOperation.Start();
		}

		#endregion

		#region StopUnaidedMeasurementCommand

		public ICommand StopUnaidedMeasurementCommand => _stopUnaidedMeasurementCommand ?? (_stopUnaidedMeasurementCommand = new DelegateCommand(ExecuteStopUnaidedMeasurementCommand, CanExecuteStopUnaidedMeasurementCommand));
		private DelegateCommand _stopUnaidedMeasurementCommand;

		private bool CanExecuteStopUnaidedMeasurementCommand(object o)
		{
			var returnVal = false;

			if (HasCriticalError)
				return false;

			if (IsUnaidedMeasurementRunning &&
				ToolIsConnected)
			{
				var unaidiiOp = _remTool?.UnaidedOperation;
				if (unaidiiOp != null)
				{
					returnVal = unaidiiOp.CanStop;
				}
			}

			return returnVal;
		}

		private void ExecuteStopUnaidedMeasurementCommand(object o)
		{
			AutoRealEarHelper.LogMessage("Stop unaided measurement clicked.");
			_remTool.UnaidedOperation.Stop();
		}

		#endregion

		#region StartAidedMeasurementCommand

		public ICommand StartAidedMeasurementCommand => _startAidedMeasurementCommand ?? (_startAidedMeasurementCommand = new DelegateCommand(ExecuteStartAidedMeasurementCommand, CanExecuteStartAidedMeasurementCommand));
		private DelegateCommand _startAidedMeasurementCommand;

		private bool CanExecuteStartAidedMeasurementCommand(object o)
		{
			if (SelectedTool == null)
				return false;

			if (HasCriticalError)
				return false;

			return (!IsAidedMeasurementRunning) && (!IsAnySideInCurrentSideDisconnected) && ToolIsConnected;
		}

		/// <summary>
		/// Prepares a two-pass run: new first-pass stores, cleared graph curves and a cleared model
		/// error for each current side. The max level and the soft and loud flags go to the tool;
		/// MeasureSoft and MeasureLoud already include whether those levels are above zero.
		/// </summary>
		private void ExecuteStartAidedMeasurementCommand(object o)
		{
			AutoRealEarHelper.LogMessage("Start aided measurement clicked.");
			TrackData.TrackAutoRealEarAidedMeasurementStarted();
			AidedMeasurementSuccessful = null;
			IsAidedMeasurementRunning = true;

			// Start preparing storage for the measured responses.
			_rightMeasuredResponsesAfterFirstMeasurement = new Dictionary<InputLevel, SortedList<int, double>>();
			_leftMeasuredResponsesAfterFirstMeasurement = new Dictionary<InputLevel, SortedList<int, double>>();

			// Clear out the graphs for new points.
			RightFittingGraphViewModel?.MeasurementCurves.ClearCurves();
			LeftFittingGraphViewModel?.MeasurementCurves.ClearCurves();

			if (!SelectedTool.IsSimulated)
			{
				foreach (var side in CurrentSide.GetSingleSideIterator())
				{
					GetInstrument(side).AutoRealEarMeasurementDataManager.ClearMeasuredModelError();
				}
			}

			// Clear any error that preceded the measurement.
			_lastToolError = null;

			_remTool.AidedOperation.Reset();
			_remTool.AidedOperation.SetParameters(SelectedMaxSoundLevel, MeasureSoft, MeasureLoud);
			// Cleared instead of set to a progress message; the tool's status updates fill it in.
			AidedStatus = null;
			Mouse.OverrideCursor = _remTool.AidedOperation.CanStop ? Cursors.AppStarting : Cursors.Wait;
			_remTool.AidedOperation.Start();
		}

		#endregion

		#region StopAidedMeasurementCommand

		public ICommand StopAidedMeasurementCommand => _stopAidedMeasurementCommand ?? (_stopAidedMeasurementCommand = new DelegateCommand(ExecuteStopAidedMeasurementCommand, CanExecuteStopAidedMeasurementCommand));
		private DelegateCommand _stopAidedMeasurementCommand;

		private bool CanExecuteStopAidedMeasurementCommand(object o)
		{
			var returnVal = false;

			if (HasCriticalError)
				return false;

			if (IsAidedMeasurementRunning &&
				ToolIsConnected)
			{
				var aidediiOp = _remTool?.AidedOperation;
				if (aidediiOp != null)
				{
					returnVal = aidediiOp.CanStop;
				}
			}

			return returnVal;
		}

		private void ExecuteStopAidedMeasurementCommand(object o)
		{
			AutoRealEarHelper.LogMessage("Stop aided measurement clicked.");
			_remTool.AidedOperation.Stop();
		}

		#endregion

		#region PreviousCommand

		public ICommand PreviousCommand => _previousCommand ?? (_previousCommand = new DelegateCommand(ExecutePrevious, CanExecutePrevious));
		private DelegateCommand _previousCommand;

		/// <summary>
		/// Previous is available exactly when the command for the step before is; Setup has no step
		/// before it.
		/// </summary>
		public bool CanExecutePrevious(object o)
		{
			if (State == FinishStep)
				return CanExecuteNavigateToAidedCommand(null);

			if (State == AidedStep)
				return CanExecuteNavigateToUnaidedCommand(null);

			if (State == UnaidedStep)
				return CanExecuteNavigateToCalibrationCommand(null);

			if (State == CalibrationStep)
				return CanExecuteNavigateToSetupCommand(null);

			return false;
		}

		/// <summary>
		/// Going back from Aided passes bNext false, so a tool without an unaided step lands on
		/// Calibration instead of moving forward again. Going back from Finish runs the Aided entry
		/// again, which recomputes the target overrides.
		/// </summary>
		public void ExecutePrevious(object o)
		{
			AutoRealEarHelper.LogMessage("Previous button clicked.");

			if (State == CalibrationStep)
				ExecuteNavigateToSetupCommand(null);
			else if (State == UnaidedStep)
				ExecuteNavigateToCalibrationCommand(null);
			else if (State == AidedStep)
				ExecuteNavigateToUnaidedCommand(null, bNext: false);
			else if (State == FinishStep)
				ExecuteNavigateToAidedCommand(null);

			_nextCommand.FireCanExecuteChanged();
			_previousCommand.FireCanExecuteChanged();
		}

		#endregion

		#region NextCommand

		public ICommand NextCommand => _nextCommand ?? (_nextCommand = new DelegateCommand(ExecuteNext, CanExecuteNext));
		private DelegateCommand _nextCommand;

		/// <summary>
		/// Next follows the command for the following step. Finish has none; OK closes from there.
		/// </summary>
		public bool CanExecuteNext(object o)
		{
			if (State == SetupStep)
				return CanExecuteNavigateToCalibrationCommand(null);

			if (State == CalibrationStep)
				return CanExecuteNavigateToUnaidedCommand(null);

			if (State == UnaidedStep)
				return CanExecuteNavigateToAidedCommand(null);

			if (State == AidedStep)
				return CanExecuteNavigateToFinishCommand(null);

			return false;
		}

		public void ExecuteNext(object o)
		{
			AutoRealEarHelper.LogMessage("Next button clicked.");

			if (State == SetupStep)
				ExecuteNavigateToCalibrationCommand(null);
			else if (State == CalibrationStep)
				ExecuteNavigateToUnaidedCommand(null, true);
			else if (State == UnaidedStep)
				ExecuteNavigateToAidedCommand(null);
			else if (State == AidedStep)
				ExecuteNavigateToFinishCommand(null);

			_nextCommand.FireCanExecuteChanged();
			_previousCommand.FireCanExecuteChanged();
		}

		#endregion

		#region OkCommand

		public ICommand OkCommand => _okCommand ?? (_okCommand = new DelegateCommand(ExecuteOk, CanExecuteOk));
		private DelegateCommand _okCommand;

		/// <summary>
		/// OK is available only on Finish, and a disconnected side blocks it.
		/// </summary>
		private bool CanExecuteOk(object o)
		{
			return State == FinishStep && !IsAnySideInCurrentSideDisconnected;
		}

		/// <summary>
		/// Restores the experience-level positions recorded during refreshes, then requests a close
		/// that keeps the results.
		/// </summary>
		private void ExecuteOk(object o)
		{
			AutoRealEarHelper.LogMessage("OK button clicked.");
			TrackData.TrackAutoRealEarOkClicked();

			SetInitialExperienceLevelPositions();
			CloseRequested?.Invoke(this, new CloseRequestedEventArgs(wasCanceled: false));
		}

		#endregion

		#region CancelCommand

		public ICommand CancelCommand => _cancelCommand ?? (_cancelCommand = new DelegateCommand(ExecuteCancel, CanExecuteCancel));
		private DelegateCommand _cancelCommand;

		/// <summary>
		/// The order of the checks matters. A critical error allows Cancel before the launch rule
		/// is tested, so a half-launched session can still be left once the tool has failed.
		/// </summary>
		private bool CanExecuteCancel(object o)
		{
			// If we get a critical error during any one of the set up of the initial calibration,
			// and we are willing to continue, we should no longer prevent the user from canceling.
			if (HasCriticalError)
				return true;

			// Special case for HasToolBeenLaunched == true and IsSystemPrepared == false. To be able to proceed with the following steps the system
			// needs to proceed with the launching. And in order to do that the system has to be in prepared state. So if HasToolBeenLaunched == true
			// we need to make sure that system is prepared to proceed and launch the steps. If system is not prepared (meaning that measurement is in
			// progress or the tool is busy for some other reason) we cannot proceed any further.
			if (HasToolBeenLaunched && !IsSystemPrepared)
				return false;

			// Virtual disconnection case.
			if (!ToolIsConnected)
				return true;

			// Don't allow to cancel measurements in progress.
			if (IsProbeTubeCalibrationRunning || IsUnaidedMeasurementRunning || IsAidedMeasurementRunning)
				return false;

			return true;
		}

		/// <summary>
		/// Checks CanExecuteCancel again because it may be called without the command. If REUG
		/// curves were saved in this session, the user is asked, and No keeps the view open.
		/// Otherwise a running scan is stopped and a cancel close is requested.
		/// </summary>
		private void ExecuteCancel(object o)
		{
			AutoRealEarHelper.LogMessage("Cancel button clicked.");

			if (!CanExecuteCancel(null))
				return;

			TrackData.TrackAutoRealEarCancelClicked();

			if (this.IsDirty)
				if (CustomMessageCore.SimpleCustomWpfMessageBox.Show(
					UITranslator.GetString(InspireStringEnums.InspireStringKeys.Tesla_SaveREUGRESTChanges_Message),
						UITranslator.GetString(InspireStringEnums.InspireStringKeys.Tesla_Information_Title),
						System.Windows.Forms.MessageBoxButtons.YesNo,
						CustomMessageCore.CustomMessageBoxIcon.Question) == CustomMessageCore.CustomMessageBoxResult.No)
					return;

			if (CanExecuteStopScanTools(o))
				StopScanTools();

			CloseRequested?.Invoke(this, new CloseRequestedEventArgs(wasCanceled: true));
		}

		#endregion

		#endregion

		/// <summary>
		/// Set only by ProcessREUGCurves after it saves REUG curves; read by ExecuteCancel.
		/// </summary>
		private bool IsDirty { get; set; }

		/// <summary>
		/// Sides can be switched only on Setup and before a launch; the State and
		/// HasToolBeenLaunched setters raise this again.
		/// </summary>
		public override bool AllowSideChange => State == SetupStep && !HasToolBeenLaunched;

		/// <summary>
		/// Reset in SetInactive, so the first-visit clearing and REUG saving run once per
		/// activation.
		/// </summary>
		private bool HavePreviouslyNavigatedToCalibrationStep { get; set; }
		private bool HavePreviouslyNavigatedToUnaidedStep { get; set; }

		/// <summary>
		/// Resets to Setup and rebuilds the providers, then scans and loads REUG curves. The first
		/// provider is added only when the office root supports the feature, the second only when
		/// the user enabled network scanning, and both receive the app setting that allows all
		/// tools. Each side with a graph is then activated, its curve visibility and watermark
		/// refreshed, and its instrument events subscribed; SetInactive undoes the same
		/// subscriptions.
		/// </summary>
		protected override void SetActive()
		{
			AutoRealEarHelper.LogMessage("SetActive: activating the view model.");

			base.SetActive();

			State = SetupStep;

			var out_allow_all_measurement_tools = SDKAppSettings.GetAppSettingBool("AllowAllMeasurementTools");
			// A missing app setting counts as false.
			var measurement_modules_allowed = out_allow_all_measurement_tools ?? false;

			_toolProviders.Clear();

			if (OfficeSystemManager.CurrentRoot.SupportsAutoRealEar)
			{
				_toolProviders.Add(new IMCRemToolProvider(measurement_modules_allowed));
			}

			// The user's network-scan preference both enables the Scan button and decides whether
			// the second provider is added.
			var ul = new AutoRealEarAccessUserPreferencesFacade();
			IsScanningToolsEnabled = ul.ScanNetworkForVerifits;

			if (IsScanningToolsEnabled)
			{
				_toolProviders.Add(new AudioscanRemToolProvider(measurement_modules_allowed));
			}

			ScanTools();

			RefreshAverageREUGCurves();

			if (RightFittingGraphViewModel != null)
			{
				RightFittingGraphViewModel.IsActive = true;
				SetResponseAndTargetCurveVisibility(RightFittingGraphViewModel);
				RefreshRightDisconnectedWatermark();

				var rightFittingInstrument = GetInstrument(Side.Right);
				rightFittingInstrument.SameInstrumentConnectedChanged += AutoRealEarViewModel_RightSameInstrumentConnectedChanged;
				rightFittingInstrument.AutoRealEarMeasurementDataManager.AutoRealEarMeasurementCleared += AutoRealEarMeasurementDataManager_AutoRealEarMeasurementCleared;
			}

			if (LeftFittingGraphViewModel != null)
			{
				LeftFittingGraphViewModel.IsActive = true;
				SetResponseAndTargetCurveVisibility(LeftFittingGraphViewModel);
				RefreshLeftDisconnectedWatermark();

				var leftFittingInstrument = GetInstrument(Side.Left);
				leftFittingInstrument.AutoRealEarMeasurementDataManager.AutoRealEarMeasurementCleared += AutoRealEarMeasurementDataManager_AutoRealEarMeasurementCleared;
				leftFittingInstrument.SameInstrumentConnectedChanged += AutoRealEarViewModel_LeftSameInstrumentConnectedChanged;
			}
		}

		/// <summary>
		/// Detaches before disconnecting, so the disconnect no longer reaches this view's handlers,
		/// then drops the tool. A new launch is needed after the view is activated again.
		/// </summary>
		protected override void SetInactive()
		{
			AutoRealEarHelper.LogMessage("SetInactive: deactivating the view model.");

			base.SetInactive();

			HavePreviouslyNavigatedToCalibrationStep = false;
			HavePreviouslyNavigatedToUnaidedStep = false;

			DetachToolEvents();

			_remTool?.Disconnect();
			_remTool = null;

			if (RightFittingGraphViewModel != null)
			{
				var rightFittingInstrument = GetInstrument(Side.Right);
				rightFittingInstrument.SameInstrumentConnectedChanged -= AutoRealEarViewModel_RightSameInstrumentConnectedChanged;
				rightFittingInstrument.AutoRealEarMeasurementDataManager.AutoRealEarMeasurementCleared -= AutoRealEarMeasurementDataManager_AutoRealEarMeasurementCleared;

				RightFittingGraphViewModel.IsActive = false;
			}

			if (LeftFittingGraphViewModel != null)
			{
				var leftFittingInstrument = GetInstrument(Side.Left);
				leftFittingInstrument.AutoRealEarMeasurementDataManager.AutoRealEarMeasurementCleared -= AutoRealEarMeasurementDataManager_AutoRealEarMeasurementCleared;
				leftFittingInstrument.SameInstrumentConnectedChanged -= AutoRealEarViewModel_LeftSameInstrumentConnectedChanged;

				LeftFittingGraphViewModel.IsActive = false;
			}

			// Normally we leave pending preference changes for the next commit, but we'll commit here
			// since this view may be the last one visible before the application shuts down.
			UserPreferencesManagerProxy.Manager.CommitPendingUpdates(true);
		}

		/// <summary>
		/// The three summary rows are rebuilt after the base refresh, each time the adjustments are
		/// refreshed.
		/// </summary>
		protected override void RefreshAdjustmentViewModels()
		{
			base.RefreshAdjustmentViewModels();

			RefreshExperienceLevelStatus();
			RefreshFittingFormula();
			RefreshAcousticOptions();
		}

		/// <summary>
		/// Loads the model curve for every supported side, not only the current one.
		/// </summary>
		private void RefreshAverageREUGCurves()
		{
			foreach (var side in new SideHelper(SupportedSide).SingleSideIterator)
			{
				var fittingInstrument = GetInstrument(side);
				if (side == Side.Right)
				{
					RightAverageREUGPoints = fittingInstrument.Instrument.Model.GetAverageReugCurve();
				}
				else if (side == Side.Left)
				{
					LeftAverageREUGPoints = fittingInstrument.Instrument.Model.GetAverageReugCurve();
				}
			}
		}

		/// <summary>
		/// Does nothing for an inactive graph, so changes to the measure flags made before
		/// SetActive take effect when SetActive calls this again. Response curves are hidden, the
		/// average target always shows, and the soft and loud targets follow the measure flags.
		/// </summary>
		private void SetResponseAndTargetCurveVisibility(FittingGraphViewModel fittingGraphViewModel)
		{
			if (fittingGraphViewModel == null)
				return;

			if (fittingGraphViewModel.IsActive == false)
				return;

			fittingGraphViewModel.ResponseCurves.SetSoftVisibility(false);
			fittingGraphViewModel.ResponseCurves.SetAverageVisibility(false);
			fittingGraphViewModel.ResponseCurves.SetLoudVisibility(false);
			fittingGraphViewModel.ResponseCurves.SetMaxOutputVisibility(false);

			fittingGraphViewModel.TargetCurves.SetSoftVisibility(MeasureSoft);
			fittingGraphViewModel.TargetCurves.SetAverageVisibility(true);
			fittingGraphViewModel.TargetCurves.SetLoudVisibility(MeasureLoud);
		}

		/// <summary>
		/// When the right instrument's connection changes, a running aided measurement is stopped
		/// if it can be, the watermark is redrawn, and every command that checks side connections
		/// is re-checked.
		/// </summary>
		private void AutoRealEarViewModel_RightSameInstrumentConnectedChanged(object sender, EventArgs e)
		{
			AutoRealEarHelper.LogMessage("AutoRealEarViewModel_RightSameInstrumentConnectedChanged");
			if (State == AidedStep && IsAidedMeasurementRunning && _remTool.AidedOperation.CanStop)
				_remTool.AidedOperation.Stop();
			RefreshRightDisconnectedWatermark();

			_launchToolCommand?.FireCanExecuteChanged();
			_startCalibrationCommand?.FireCanExecuteChanged();
			_startUnaidedMeasurementCommand?.FireCanExecuteChanged();
			_startAidedMeasurementCommand?.FireCanExecuteChanged();
			_navigateToSetupCommand?.FireCanExecuteChanged();
			_navigateToCalibrationCommand?.FireCanExecuteChanged();
			_navigateToUnaidedCommand?.FireCanExecuteChanged();
			_navigateToAidedCommand?.FireCanExecuteChanged();
			_navigateToFinishCommand?.FireCanExecuteChanged();
			_previousCommand?.FireCanExecuteChanged();
			_nextCommand?.FireCanExecuteChanged();
			_okCommand?.FireCanExecuteChanged();
		}

		/// <summary>
		/// Same handling as the right side, for the left instrument.
		/// </summary>
		private void AutoRealEarViewModel_LeftSameInstrumentConnectedChanged(object sender, EventArgs e)
		{
			AutoRealEarHelper.LogMessage("AutoRealEarViewModel_LeftSameInstrumentConnectedChanged");
			if (State == AidedStep && IsAidedMeasurementRunning && _remTool.AidedOperation.CanStop)
				_remTool.AidedOperation.Stop();
			RefreshLeftDisconnectedWatermark();

			_launchToolCommand?.FireCanExecuteChanged();
			_startCalibrationCommand?.FireCanExecuteChanged();
			_startUnaidedMeasurementCommand?.FireCanExecuteChanged();
			_startAidedMeasurementCommand?.FireCanExecuteChanged();
			_navigateToSetupCommand?.FireCanExecuteChanged();
			_navigateToCalibrationCommand?.FireCanExecuteChanged();
			_navigateToUnaidedCommand?.FireCanExecuteChanged();
			_navigateToAidedCommand?.FireCanExecuteChanged();
			_navigateToFinishCommand?.FireCanExecuteChanged();
			_previousCommand?.FireCanExecuteChanged();
			_nextCommand?.FireCanExecuteChanged();
			_okCommand?.FireCanExecuteChanged();
		}

		/// <summary>
		/// Keeps the rendered graph files in step with the data: when a side's stored measurement
		/// is cleared, its PNGs are deleted.
		/// </summary>
		private void AutoRealEarMeasurementDataManager_AutoRealEarMeasurementCleared(object sender, AutoRealEarMeasurementClearedEventArgs e)
		{
			DeleteMeasurementGraphAndLegendPng(e.Side);
		}

		/// <summary>
		/// Fixed file names in the user's temp folder, held in static fields shared by all
		/// instances; each completed aided measurement overwrites them.
		/// </summary>
		public static readonly string RightGraphPathname = Path.Combine(Path.GetTempPath(), "RightAutoRealEarAidedGraph.png");
		public static readonly string LeftGraphPathname = Path.Combine(Path.GetTempPath(), "LeftAutoRealEarAidedGraph.png");
		const string RightAidedGraphFilename = "RightAutoRealEarAidedGraph.png";
		const string LeftAidedGraphFilename = "LeftAutoRealEarAidedGraph.png";

		public static readonly string RightGraphLegendPathname = Path.Combine(Path.GetTempPath(), "RightAutoRealEarAidedGraphLegend.png");
		public static readonly string LeftGraphLegendPathname = Path.Combine(Path.GetTempPath(), "LeftAutoRealEarAidedGraphLegend.png");
		const string RightAidedGraphLegendFilename = "RightAutoRealEarAidedGraphLegend.png";
		const string LeftAidedGraphLegendFilename = "LeftAutoRealEarAidedGraphLegend.png";

		private void RefreshRightDisconnectedWatermark()
		{
			var new_watermarks = new List<string>();

			var fi = GetInstrument(Side.Right);
			RefreshDisconnectedWatermark(fi, new_watermarks);

			RightWatermarks = new_watermarks.ToArray();
			RaisePropertyChanged(() => RightWatermarks);
		}

		private void RefreshLeftDisconnectedWatermark()
		{
			var new_watermarks = new List<string>();

			var fi = GetInstrument(Side.Left);
			RefreshDisconnectedWatermark(fi, new_watermarks);

			LeftWatermarks = new_watermarks.ToArray();
			RaisePropertyChanged(() => LeftWatermarks);
		}

		/// <summary>
		/// Adds the disconnected text only for a live instrument that cannot be reached and is
		/// either a hearing-aid-only device or an NFMI receiver. Otherwise the list stays empty,
		/// which clears any earlier watermark.
		/// </summary>
		private void RefreshDisconnectedWatermark(FittingInstrument fi, List<string> watermarks)
		{
			if ((fi.Source == FittingInstrumentSource.Live) && (!fi.CanCommunicateWithLiveInstrument))
			{
				if ((fi.Instrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.HearingAidOnly) ||
					(fi.Instrument.IsNFMIReceiver()))
				{
					// Disconnected...
					watermarks.Add(UITranslator.GetString(InspireStringEnums.InspireStringKeys.Common_DisconnectedNonBiCRosInstrument));
				}
			}
		}

		/// <summary>
		/// True as soon as any current side fails IsSideValidForFeature.
		/// </summary>
		private bool IsAnySideInCurrentSideDisconnected
		{
			get
			{
				foreach (var side in new SideHelper(CurrentSide).SingleSideIterator)
				{
					if (!IsSideValidForFeature(side))
						return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Only Left or Right can be valid. The side must be able to talk to its live instrument
		/// and must not be in live-disconnected mode.
		/// </summary>
		private bool IsSideValidForFeature(Side side)
		{
			if ((side != Side.Left) &&
				(side != Side.Right))
				return false;

			var fi = GetInstrument(side);
			var isConnected = fi.CanCommunicateWithLiveInstrument;
			var isDisconnected = fi.SideCommServices.GetInterface<Inspire.Framework.FittingLogicCore.ISideConnectionStatusServices>().IsInLiveDisconnectedMode;

			return (isConnected && !isDisconnected);
		}

		/// <summary>
		/// Runs on the UI thread. An Unknown status shows a connection-lost message and a false
		/// result on every step through the overrides; any other status clears them. The
		/// notifications use string names because the getters change while the fields do not.
		/// </summary>
		private void _remTool_ConnectionStatusChanged(RemTool sender)
		{
			_beginInvoke.BeginInvoke(() =>
			{
				ToolIsConnected = sender.ConnectionStatus == RemToolConnectionStatus.Connected;
				_stepStatusOverride = sender.ConnectionStatus == RemToolConnectionStatus.Unknown ? UITranslator.GetString(InspireStringEnums.InspireStringKeys.Tesla_ToolConnectionLost_Message) : null;

				OnPropertyChanged("SetupStatus");
				OnPropertyChanged("CalibrationStatus");
				OnPropertyChanged("UnaidedStatus");
				OnPropertyChanged("AidedStatus");

				_stepSuccessfulOverride = sender.ConnectionStatus == RemToolConnectionStatus.Unknown ? (bool?)false : null;

				OnPropertyChanged("SetupSuccessful");
				OnPropertyChanged("ProbeTubeCalibrationHasWarning");
				OnPropertyChanged("UnaidedMeasurementSuccessful");
				OnPropertyChanged("AidedMeasurementSuccessful");
			});
		}

		// Preserved through different steps, cannot be reset without running the Launch step over again.
		private RemTool _remTool;
		/// <summary>
		/// The first error handled since the last start or launch. Later errors are ignored unless
		/// they raise a non-critical error to critical, and status updates are held back while it
		/// is set.
		/// </summary>
		RemToolError _lastToolError;

		/// <summary>
		/// Every handled error is shown in a message box. A critical one also sets HasCriticalError
		/// and marks the current step failed with the message; for example, a critical error during
		/// Unaided sets its result to false and its status to the text.
		/// </summary>
		private void _remTool_ToolError(RemTool sender, RemToolError error)
		{
			_beginInvoke.BeginInvoke(() =>
			{
				if ((_lastToolError == null) ||
					((_lastToolError.Type != RemToolErrorType.Critical) && (error.Type == RemToolErrorType.Critical)))
				{
					// Internally, we log the specific tool error from the manufacturer we are communicating to as part of the AutoRemLog.
					AutoRealEarHelper.LogMessage("AutoRealEarViewModel._remTool_ToolError: Processing error - " + error.Type + " (" + error.Error + ")");
					_lastToolError = error;
					// However, we return the error to the user or some generic error text...
					var error_message = GetErrorMessage(error);

					// We'll report all Critical errors to the user when they are hit.
					if (error.Type == RemToolErrorType.Critical)
					{
						HasCriticalError = true;
						if (State == SetupStep)
						{
							IsSystemPrepared = SetupSuccessful = false;
							SetupStatus = error_message;
						}
						else if (State == CalibrationStep)
						{
							ProbeTubeCalibrationSuccessful = false;
							ProbeTubeCalibrationHasWarning = true;
							CalibrationStatus = error_message;
						}
						else if (State == UnaidedStep)
						{
							UnaidedMeasurementSuccessful = false;
							UnaidedStatus = error_message;
						}
						else if (State == AidedStep)
						{
							AidedMeasurementSuccessful = false;
							AidedStatus = error_message;
						}
					}

					CustomMessageCore.SimpleCustomWpfMessageBox.Show(
						error_message,
						UITranslator.GetString(InspireStringEnums.InspireStringKeys.Tesla_Information_Title),
						System.Windows.Forms.MessageBoxButtons.OK,
						CustomMessageCore.CustomMessageBoxIcon.Error);
				}
			});
		}

		/// <summary>
		/// Sends the operation's progress text to its step's status, but only while no error is
		/// recorded.
		/// </summary>
		private void _remTool_Operation_StatusUpdated(IRemOperation operation)
		{
			_beginInvoke.BeginInvoke(() =>
			{
				// We want to make sure we don't overwrite any error messaging with state messages after the fact.
				if (_lastToolError == null)
				{
					if (operation.Operation == RemOperationType.Launch)
					{
						SetupStatus = operation.Status;
					}
					else if (operation.Operation == RemOperationType.Calibration)
					{
						CalibrationStatus = operation.Status;
					}
					else if (operation.Operation == RemOperationType.UnaidedMeasurement)
					{
						UnaidedStatus = operation.Status;
					}
					else if (operation.Operation == RemOperationType.AidedMeasurement)
					{
						AidedStatus = operation.Status;
					}
				}
			});
		}

		/// <summary>
		/// Acts only on terminal states. All three flags become true only on Complete, so a stopped
		/// or failed launch can be tried again. When a verification-only tool that already covers
		/// CurrentSide completes, calibration is marked passed.
		/// </summary>
		private void _remTool_LaunchOperation_StateUpdated(IRemOperation operation)
		{
			if (operation.State == RemOperationState.Stopped || operation.State == RemOperationState.Complete || operation.State == RemOperationState.Error)
			{
				_beginInvoke.BeginInvoke(() =>
				{
					// One assignment chain sets all three flags to the same outcome.
					HasToolBeenLaunched = IsSystemPrepared = SetupSuccessful = (operation.State == RemOperationState.Complete);

					// We want to make sure we don't overwrite any error messaging with state messages after the fact.
					if (_lastToolError == null || operation.State != RemOperationState.Error || (_lastToolError.Type != RemToolErrorType.Critical && operation.Error.Type == RemToolErrorType.Critical))
					{
						// Reached when the state is not an error, when no error was recorded yet,
						// or when this error is the first critical one after a non-critical one.
						// The other terminal handlers use the same test.
						if (operation.State == RemOperationState.Error)
						{
							AutoRealEarHelper.LogMessage("AutoRealEarViewModel._remTool_LaunchOperation_StateUpdated: Processing error - " + operation.Error.Type + " (" + operation.Error.Error + ")");
							_lastToolError = operation.Error;
							var error_message = GetErrorMessage(operation.Error);
							SetupStatus = error_message;
							CustomMessageCore.SimpleCustomWpfMessageBox.Show(
								error_message,
								UITranslator.GetString(InspireStringEnums.InspireStringKeys.Tesla_Information_Title),
								System.Windows.Forms.MessageBoxButtons.OK,
								CustomMessageCore.CustomMessageBoxIcon.Error);
						}
						else
						{
							SetupStatus = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Tesla_PrepareToMatch_Message);

							// If the tool only verifies and has already calibrated the current sides,
							// the calibration step is already satisfied.
							if (_remTool.CalibrationCapability == RemToolCalibrationCapability.Verification)
							{
								var sidesCalibrated = new SideHelper(_remTool.SidesCalibrated);
								// The step counts as done only when the tool's calibrated sides
								// include the current side.
								if (sidesCalibrated.IsSideIncluded(CurrentSide))
								{
									// We aren't going to have to calibrate...
									CalibrationStatus = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Tesla_TwoMicPseudoCalibrated_Message);
									ProbeTubeCalibrationHasWarning = false;
									ProbeTubeCalibrationSuccessful = true;
								}
							}

							// Raised again after a completed launch so bindings read the launched
							// tool's value.
							RaisePropertyChanged(() => ToolSupportsMaxSoundLevel);
						}
					}
					Mouse.OverrideCursor = null;
				});
			}
		}

		/// <summary>
		/// Complete gives success without a warning. Stopped gives a cancelled message, a warning
		/// and no success. An error with no type on a fully calibrating tool still counts as
		/// success, with a warning. The running flag and cursor are reset even when a held-back
		/// error skips the rest.
		/// </summary>
		private void _remTool_CalibrationOperation_StateUpdated(IRemOperation operation)
		{
			if (operation.State == RemOperationState.Stopped || operation.State == RemOperationState.Complete || operation.State == RemOperationState.Error)
			{
				_beginInvoke.BeginInvoke(() =>
				{
					// We want to make sure we don't overwrite any error messaging with state messages after the fact.
					if (_lastToolError == null || operation.State != RemOperationState.Error || (_lastToolError.Type != RemToolErrorType.Critical && operation.Error.Type == RemToolErrorType.Critical))
					{
						if (operation.State == RemOperationState.Error)
						{
							AutoRealEarHelper.LogMessage("AutoRealEarViewModel._remTool_CalibrationOperation_StateUpdated: Processing error - " + operation.Error.Type + " (" + operation.Error.Error + ")");
							_lastToolError = operation.Error;
							var error_message = GetErrorMessage(operation.Error);

							// A critical error blocks the wizard. A non-critical error on a
							// verification-only tool reports calibration as not required; on other
							// tools it reports calibration as failed.
							if (operation.Error.Type == RemToolErrorType.Critical)
							{
								HasCriticalError = true;
								CalibrationStatus = error_message;
							}
							else if (_remTool.CalibrationCapability == RemToolCalibrationCapability.Verification)
							{
								CalibrationStatus = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Tesla_TwoMicPseudoCalibrationNotRequired_Message);
							}
							else
							{
								CalibrationStatus = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Tesla_CalibrationFailed_Message);
							}

							CustomMessageCore.SimpleCustomWpfMessageBox.Show(
								error_message,
								UITranslator.GetString(InspireStringEnums.InspireStringKeys.Tesla_Information_Title),
								System.Windows.Forms.MessageBoxButtons.OK,
								CustomMessageCore.CustomMessageBoxIcon.Error);
						}
						else if (operation.State == RemOperationState.Stopped)
						{
							CalibrationStatus = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Tesla_CancelledByUser_Message);
						}
						else
						{
							// Some tools (Verifit 1 series) do not have a Calibration capability, in which case we need to let the
							// user know that calibration has(n't) succeeded with bleed.
							if (_remTool.CalibrationCapability == RemToolCalibrationCapability.Verification)
							{
								CalibrationStatus = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Tesla_TwoMicPseudoCalibrated_Message);
							}

							else
							{
								// Well we've got a tool that supports calibration.
								CalibrationStatus = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Tesla_CalibrationComplete_Message);
							}
						}

						ProbeTubeCalibrationHasWarning = operation.State != RemOperationState.Complete;
						// A non-critical error without an error type still counts as a successful progression
						// for tools that support calibration.
						ProbeTubeCalibrationSuccessful = operation.State == RemOperationState.Complete ||
							(operation.State == RemOperationState.Error && operation.Error.Type == RemToolErrorType.None && _remTool.CalibrationCapability != RemToolCalibrationCapability.Verification);
					}
					IsProbeTubeCalibrationRunning = false;
					Mouse.OverrideCursor = null;
				});
			}
		}

		/// <summary>
		/// When a real tool completes, the REUG curves are checked. If the user asks for a repeat,
		/// the same operation is reset and started again and the handler returns early, leaving the
		/// running flag and busy cursor in place for the rerun.
		/// </summary>
		private void _remTool_UnaidedOperation_StateUpdated(IRemOperation operation)
		{
			if (operation.State == RemOperationState.Stopped || operation.State == RemOperationState.Complete || operation.State == RemOperationState.Error)
			{
				_beginInvoke.BeginInvoke(() =>
				{
					// We want to make sure we don't overwrite any error messaging with state messages after the fact.
					if (_lastToolError == null || operation.State != RemOperationState.Error || (_lastToolError.Type != RemToolErrorType.Critical && operation.Error.Type == RemToolErrorType.Critical))
					{
						if (operation.State == RemOperationState.Error)
						{
							AutoRealEarHelper.LogMessage("AutoRealEarViewModel._remTool_UnaidedOperation_StateUpdated: Processing error - " + operation.Error.Type + " (" + operation.Error.Error + ")");
							_lastToolError = operation.Error;
							var error_message = GetErrorMessage(operation.Error);
							// Assigned rather than only set, so a non-critical error here leaves
							// HasCriticalError false.
							HasCriticalError = (operation.Error.Type == RemToolErrorType.Critical);
							// A max-level error puts a short cancelled text in the status, while
							// the message box still shows the full formatted error.
							if (operation.Error.Type != RemToolErrorType.MaxLevelExceeded)
								UnaidedStatus = error_message;
							else
								UnaidedStatus = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Tesla_CancelledByMaxLevelExceeded_Message);

							CustomMessageCore.SimpleCustomWpfMessageBox.Show(
								error_message,
								UITranslator.GetString(InspireStringEnums.InspireStringKeys.Tesla_Information_Title),
								System.Windows.Forms.MessageBoxButtons.OK,
								CustomMessageCore.CustomMessageBoxIcon.Error);
						}
						else if (operation.State == RemOperationState.Stopped)
						{
							UnaidedStatus = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Tesla_CancelledByMaxLevelExceeded_Message);
						}
						else
						{
							// Simulated tools skip the REUG check and succeed directly.
							if (!SelectedTool.IsSimulated)
							{
								// This function returns whether or not we just set up to repeat the Unaided stage.
								var unaided_measurement_restart_required = ProcessREUGCurves();
								// A critical error occurred while we measured, so there is nothing more to do.
								if (HasCriticalError)
									return;
								// We're going to restart the remote operation again.
								if (unaided_measurement_restart_required)
								{
									_remTool.UnaidedOperation.Reset();
									_remTool.UnaidedOperation.Start();
									return;
								}
							}
							UnaidedStatus = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Tesla_MeasureREUGorREST_Success_Message);
						}

						// Stopped and error states leave the result false, which blocks Aided.
						UnaidedMeasurementSuccessful = (operation.State == RemOperationState.Complete);
					}
					IsUnaidedMeasurementRunning = false;
					Mouse.OverrideCursor = null;
				});
			}
		}

		/// <summary>
		/// On Complete, each current side's second-pass responses are stored (real tools only). The
		/// graph shows only the average speech region, if there is one, and the graph and its
		/// legend are saved as PNG for that side.
		/// </summary>
		private void _remTool_AidedOperation_StateUpdated(IRemOperation operation)
		{
			if (operation.State == RemOperationState.Stopped || operation.State == RemOperationState.Complete || operation.State == RemOperationState.Error)
			{
				_beginInvoke.BeginInvoke(() =>
				{
					// We want to make sure we don't overwrite any error messaging with state messages after the fact.
					if (_lastToolError == null || operation.State != RemOperationState.Error || (_lastToolError.Type != RemToolErrorType.Critical && operation.Error.Type == RemToolErrorType.Critical))
					{
						if (operation.State == RemOperationState.Error)
						{
							AutoRealEarHelper.LogMessage("AutoRealEarViewModel._remTool_AidedOperation_StateUpdated: Processing error - " + operation.Error.Type + " (" + operation.Error.Error + ")");
							_lastToolError = operation.Error;
							var error_message = GetErrorMessage(operation.Error);
							HasCriticalError = (operation.Error.Type == RemToolErrorType.Critical);
							if (operation.Error.Type != RemToolErrorType.MaxLevelExceeded)
								AidedStatus = error_message;
							else
								AidedStatus = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Tesla_CancelledByMaxLevelExceeded_Message);
							CustomMessageCore.SimpleCustomWpfMessageBox.Show(
								error_message,
								UITranslator.GetString(InspireStringEnums.InspireStringKeys.Tesla_Information_Title),
								System.Windows.Forms.MessageBoxButtons.OK,
								CustomMessageCore.CustomMessageBoxIcon.Error);
						}
						else if (operation.State == RemOperationState.Stopped)
						{
							// A different message is used when a side is disconnected at the time
							// of the stop, as happens after the connection handlers stop the run.
							if (IsAnySideInCurrentSideDisconnected)
							{
								AidedStatus = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Tesla_INSTypeNotBiCRosCancelledByUser_Message);
							}
							else
							{
								AidedStatus = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Tesla_CancelledByMaxLevelExceeded_Message);
							}
						}
						else
						{
							AidedStatus = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Tesla_MeasureREUGorREST_Success_Message);

							var shout = new SideHelper(CurrentSide);
							if (shout.IsSideIncluded(Side.Right))
							{
								if (!SelectedTool.IsSimulated)
								{
									// Stores the second-pass set created in the tolerance handler,
									// which holds the verification curves added by
									// MeasurementComplete.
									GetInstrument(Side.Right).AutoRealEarMeasurementDataManager.SetAutoRealEarResponsesAfterSecondMeasurement(_rightMeasuredResponsesAfterSecondMeasurement);
								}

								RightFittingGraphViewModel.MeasurementCurves.ShowSoftSpeechRegion = false;
								RightFittingGraphViewModel.MeasurementCurves.ShowAverageSpeechRegion = (RightFittingGraphViewModel.MeasurementCurves.AverageSpeechRegion != null);
								RightFittingGraphViewModel.MeasurementCurves.ShowLoudSpeechRegion = false;

								// Renders on the UI thread right after the speech-region flags are
								// set, so the saved image matches what the graph shows.
								SaveGraphAsPng(RightGraph, Side.Right);
								SaveGraphLegendAsPng(RightGraph as FittingGraph, Side.Right);
							}

							if (shout.IsSideIncluded(Side.Left))
							{
								if (!SelectedTool.IsSimulated)
								{
									GetInstrument(Side.Left).AutoRealEarMeasurementDataManager.SetAutoRealEarResponsesAfterSecondMeasurement(_leftMeasuredResponsesAfterSecondMeasurement);
								}

								LeftFittingGraphViewModel.MeasurementCurves.ShowSoftSpeechRegion = false;
								LeftFittingGraphViewModel.MeasurementCurves.ShowAverageSpeechRegion = (LeftFittingGraphViewModel.MeasurementCurves.AverageSpeechRegion != null);
								LeftFittingGraphViewModel.MeasurementCurves.ShowLoudSpeechRegion = false;

								SaveGraphAsPng(LeftGraph, Side.Left);
								SaveGraphLegendAsPng(LeftGraph as FittingGraph, Side.Left);
							}
						}

						AidedMeasurementSuccessful = (operation.State == RemOperationState.Complete);
					}
					IsAidedMeasurementRunning = false;
					Mouse.OverrideCursor = null;
				});
			}
		}

		/// <summary>
		/// Picks the most specific text. A critical error after launch becomes the
		/// mismatched-calibration message. A max-level error inserts its level from error.Data, so
		/// 110 becomes "110 " plus the unit. Anything else, including a critical error before the
		/// system is prepared, gets the step's prefix joined to the tool's own text.
		/// </summary>
		private string GetErrorMessage(RemToolError error, bool suppressCritical = false)
		{
			if (error.Type == RemToolErrorType.Critical)
			{
				if (IsSystemPrepared)
				{
					return UITranslator.GetString(InspireStringEnums.InspireStringKeys.Tesla_MismatchedInstrumentCalibration_Message);
				}
			}
			if (error.Type == RemToolErrorType.MaxLevelExceeded)
			{
				// error.Data must hold a boxed int for this error type, or the cast throws.
				var maxSoundLevel = (int)error.Data;
				var indbs = maxSoundLevel.ToString(CultureInfo.InvariantCulture) + " " + UITranslator.GetString(InspireStringEnums.InspireStringKeys.Common_UnitsAudiology);
				return string.Format(System.Globalization.CultureInfo.InvariantCulture,
					UITranslator.GetString(InspireStringEnums.InspireStringKeys.Tesla_MaximumSoundLevelExceeded_Message),
					indbs);
			}

			var stateMessage = string.Empty;
			// Unaided and Aided share the same prefix; Finish or any other state gives an empty
			// prefix.
			if (State == SetupStep)
			{
				stateMessage = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Tesla_TeslaErrorPrepareToMatch_Message);
			}
			else if (State == CalibrationStep)
			{
				stateMessage = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Tesla_TeslaErrorCalibrate_Message);
			}
			else if (State == UnaidedStep)
			{
				stateMessage = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Tesla_TeslaErrorMeasureREUGorREST_Message);
			}
			else if (State == AidedStep)
			{
				stateMessage = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Tesla_TeslaErrorMeasureREUGorREST_Message);
			}
			return AutoRealEarHelper.CombineInspireAndToolMessage(stateMessage, error.Error);
		}

		/// <summary>
		/// Runs on the UI thread; data for Binaural or None sides is ignored.
		/// </summary>
		private void _remTool_CalibrationOperation_DataReceived(IRemCalibrationOperation sender, Side side, SortedList<int, double> dataPoints)
		{
			_beginInvoke.BeginInvoke(() =>
			{
				if (side == Side.Right)
				{
					RightProbeTubeCalibrationPoints = dataPoints;
				}
				else if (side == Side.Left)
				{
					LeftProbeTubeCalibrationPoints = dataPoints;
				}
			});
		}

		private void _remTool_UnaidedOperation_DataReceived(IRemOperation sender, Side side, SortedList<int, double> dataPoints, int inputLevel, InputLevel level = InputLevel.Average,
			bool isVerificationMeasurement = false, SortedList<int, double> speechRegionLower = null, SortedList<int, double> speechRegionUpper = null)
		{
			_beginInvoke.BeginInvoke(() =>
			{
				if (side == Side.Right)
				{
					RightUnaidedPoints = dataPoints;
				}
				else if (side == Side.Left)
				{
					LeftUnaidedPoints = dataPoints;
				}
			});
		}

		/// <summary>
		/// For each level, records the level value and stores the curve either as the first-pass
		/// curve or as its validation curve, then shows only that level's speech region. Data for
		/// any side other than Left or Right is dropped.
		/// </summary>
		private void _remTool_AidedOperation_DataReceived(IRemOperation sender, Side side, SortedList<int, double> dataPoints, int inputLevel, InputLevel level = InputLevel.Average,
			bool isVerificationMeasurement = false, SortedList<int, double> speechRegionLower = null, SortedList<int, double> speechRegionUpper = null)
		{
			_beginInvoke.BeginInvoke(() =>
			{
				MeasurementCurvesViewModel measurementCurves;
				if (side == Side.Right)
				{
					measurementCurves = RightFittingGraphViewModel.MeasurementCurves;
				}
				else if (side == Side.Left)
				{
					measurementCurves = LeftFittingGraphViewModel.MeasurementCurves;
				}
				else
				{
					return;
				}

				// Builds a closed outline: the lower bound left to right, then the upper bound
				// right to left. For example, lower {250:40, 500:45} and upper {250:60, 500:65}
				// give (250,40), (500,45), (500,65), (250,60). Both bounds are needed, or no
				// region is drawn.
				PointCollection speechRegionCurve = null;
				if (speechRegionLower != null && speechRegionUpper != null)
				{
					speechRegionCurve = new PointCollection();
					foreach (var point in speechRegionLower)
						speechRegionCurve.Add(new Point(point.Key, point.Value));
					foreach (var point in speechRegionUpper.Reverse())
						speechRegionCurve.Add(new Point(point.Key, point.Value));
				}

				if (level == InputLevel.Soft)
				{
					measurementCurves.SoftLevel = inputLevel;
					if (isVerificationMeasurement)
					{
						measurementCurves.SoftValidationCurve = dataPoints;
					}
					else
					{
						measurementCurves.SoftCurve = dataPoints;
					}
					measurementCurves.SoftSpeechRegion = speechRegionCurve;
					measurementCurves.ShowSoftSpeechRegion = (speechRegionCurve != null);
					measurementCurves.ShowAverageSpeechRegion = false;
					measurementCurves.ShowLoudSpeechRegion = false;
				}
				else if (level == InputLevel.Average)
				{
					measurementCurves.AverageLevel = inputLevel;
					if (isVerificationMeasurement)
					{
						measurementCurves.AverageValidationCurve = dataPoints;
					}
					else
					{
						measurementCurves.AverageCurve = dataPoints;
					}
					measurementCurves.AverageSpeechRegion = speechRegionCurve;
					measurementCurves.ShowSoftSpeechRegion = false;
					measurementCurves.ShowAverageSpeechRegion = (speechRegionCurve != null);
					measurementCurves.ShowLoudSpeechRegion = false;
				}
				else if (level == InputLevel.Loud)
				{
					measurementCurves.LoudLevel = inputLevel;
					if (isVerificationMeasurement)
					{
						measurementCurves.LoudValidationCurve = dataPoints;
					}
					else
					{
						measurementCurves.LoudCurve = dataPoints;
					}
					measurementCurves.LoudSpeechRegion = speechRegionCurve;
					measurementCurves.ShowSoftSpeechRegion = false;
					measurementCurves.ShowAverageSpeechRegion = false;
					measurementCurves.ShowLoudSpeechRegion = (speechRegionCurve != null);
				}
			});
		}

		/// <summary>
		/// Copies the curve just shown for that level into the first-pass or second-pass store,
		/// chosen by the verification flag. It relies on the DataReceived work for the same level
		/// having already run. If a level completes twice into the same store, Dictionary.Add
		/// throws.
		/// </summary>
		private void _remTool_AidedOperation_MeasurementComplete(IRemOperation sender, Side side, InputLevel inputLevel, bool isVerificationMeasurement = false)
		{
			_beginInvoke.BeginInvoke(() =>
			{
				var shamangan = new SideHelper(side);
				if (shamangan.IsSideIncluded(Side.Right))
				{
					// Verification results go to the second-pass store created after the tolerance
					// check; other results go to the first-pass store.
					var rem = isVerificationMeasurement ? _rightMeasuredResponsesAfterSecondMeasurement : _rightMeasuredResponsesAfterFirstMeasurement;
					switch (inputLevel)
					{
						case InputLevel.Soft:
							rem.Add(InputLevel.Soft, isVerificationMeasurement ? RightFittingGraphViewModel.MeasurementCurves.SoftValidationCurve : RightFittingGraphViewModel.MeasurementCurves.SoftCurve);
							break;
						case InputLevel.Average:
							rem.Add(InputLevel.Average, isVerificationMeasurement ? RightFittingGraphViewModel.MeasurementCurves.AverageValidationCurve : RightFittingGraphViewModel.MeasurementCurves.AverageCurve);
							break;
						case InputLevel.Loud:
							rem.Add(InputLevel.Loud, isVerificationMeasurement ? RightFittingGraphViewModel.MeasurementCurves.LoudValidationCurve : RightFittingGraphViewModel.MeasurementCurves.LoudCurve);
							break;
					}
				}
				if (shamangan.IsSideIncluded(Side.Left))
				{
					var rem = isVerificationMeasurement ? _leftMeasuredResponsesAfterSecondMeasurement : _leftMeasuredResponsesAfterFirstMeasurement;
					switch (inputLevel)
					{
						case InputLevel.Soft:
							rem.Add(InputLevel.Soft, isVerificationMeasurement ? LeftFittingGraphViewModel.MeasurementCurves.SoftValidationCurve : LeftFittingGraphViewModel.MeasurementCurves.SoftCurve);
							break;
						case InputLevel.Average:
							rem.Add(InputLevel.Average, isVerificationMeasurement ? LeftFittingGraphViewModel.MeasurementCurves.AverageValidationCurve : LeftFittingGraphViewModel.MeasurementCurves.AverageCurve);
							break;
						case InputLevel.Loud:
							rem.Add(InputLevel.Loud, isVerificationMeasurement ? LeftFittingGraphViewModel.MeasurementCurves.LoudValidationCurve : LeftFittingGraphViewModel.MeasurementCurves.LoudCurve);
							break;
					}
				}
			});
		}

		/// <summary>
		/// The tool calls this between passes. It blocks the calling thread on a ManualResetEvent
		/// until the check posted to the UI thread sets it, so it must not be called on the UI
		/// thread. Returns false when the user chooses to repeat or a critical error arrived in the
		/// meantime; returns true after the first-pass model error is saved and the second-pass
		/// stores are created.
		/// </summary>
		private bool _remTool_AidedOperation_AreMeasurementsWithinTolerance(IRemOperation sender)
		{
			bool returnValue = false;

			var returnSignal = new System.Threading.ManualResetEvent(false);
			_beginInvoke.BeginInvoke(() =>
			{
				// Starts as an empty side set. Simulated tools skip the check and so always count
				// as within tolerance.
				var isOutOfTolerance = new SideHelper();

				if (!SelectedTool.IsSimulated)
				{
					foreach (var side in CurrentSide.GetSingleSideIterator())
					{
						Curve expectedCurve = null;
						// The tool's own average target is compared when it has one for the side;
						// otherwise a null curve is passed and the data manager decides.
						if (_remTool.Targets.ContainsKey(InputLevel.Average) && _remTool.Targets[InputLevel.Average].ContainsKey(side))
						{
							expectedCurve = new Curve(_remTool.Targets[InputLevel.Average][side]);
						}

						var measuredResponses = side == Side.Right ? _rightMeasuredResponsesAfterFirstMeasurement : _leftMeasuredResponsesAfterFirstMeasurement;

						if (!GetInstrument(side).AutoRealEarMeasurementDataManager.IsMeasuredModelErrorWithinTolerance(measuredResponses, expectedCurve))
						{
							isOutOfTolerance.Add(side);
						}
					}
				}

				if (!isOutOfTolerance.IsNone)
				{
					var result = CustomMessageCore.SimpleCustomWpfMessageBox.Show(
						(isOutOfTolerance.Side == Side.Binaural) ?
						UITranslator.GetString(InspireStringEnums.InspireStringKeys.Tesla_AreSignificantlyDifferent_Message) :
						String.Format(System.Globalization.CultureInfo.InvariantCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys.Tesla_IsSignificantlyDifferent_Message), CommonFittingDataFunctions.GetSideText(isOutOfTolerance.Side)),
						UITranslator.GetString(InspireStringEnums.InspireStringKeys.Tesla_Information_Title),
						System.Windows.Forms.MessageBoxButtons.YesNo,
						CustomMessageCore.CustomMessageBoxIcon.Warning);

					// A critical error that arrived while the prompt was open wins over the
					// answer, and false is returned.
					if (HasCriticalError)
					{
						returnSignal.Set();
						return;
					}
					else if (result == CustomMessageCore.CustomMessageBoxResult.Yes)
					{
						// Yes discards the first-pass responses and curves so the repeated pass
						// starts empty; the second-pass stores are not created on this path.
						_rightMeasuredResponsesAfterFirstMeasurement = new Dictionary<InputLevel, SortedList<int, double>>();
						_leftMeasuredResponsesAfterFirstMeasurement = new Dictionary<InputLevel, SortedList<int, double>>();

						// Clear the displayed response curves.
						RightFittingGraphViewModel?.MeasurementCurves.ClearCurves();
						LeftFittingGraphViewModel?.MeasurementCurves.ClearCurves();

						returnValue = false;
						returnSignal.Set();
						return;
					}
				}

				// Reached when every side was within tolerance or the user answered No to
				// repeating.
				if (!SelectedTool.IsSimulated)
				{
					foreach (var side in CurrentSide.GetSingleSideIterator())
					{
						var measuredResponses = side == Side.Right ? _rightMeasuredResponsesAfterFirstMeasurement : _leftMeasuredResponsesAfterFirstMeasurement;
						GetInstrument(side).AutoRealEarMeasurementDataManager.SaveMeasuredModelError(measuredResponses);
					}
				}

				// New second-pass stores are created only once the first pass is accepted, ready
				// for the verification results from MeasurementComplete.
				_rightMeasuredResponsesAfterSecondMeasurement = new Dictionary<InputLevel, SortedList<int, double>>();
				_leftMeasuredResponsesAfterSecondMeasurement = new Dictionary<InputLevel, SortedList<int, double>>();

				returnValue = true;
				returnSignal.Set();
			});

			// Blocks the tool's thread until the posted check sets the signal, which each of its
			// paths does.
			returnSignal.WaitOne();

			return returnValue;
		}

		/// <summary>
		/// Renders the control as it currently looks, so it must already be laid out; the legend
		/// below is instead laid out here.
		/// </summary>
		public void SaveGraphAsPng(UserControl graph, Side side)
		{
			var converted = WPFUtilities.BuildRenderTargetBitmapOfControl(graph, 300.0);
			WPFUtilities.SaveToPng(converted, (side == Side.Right) ? RightGraphPathname : LeftGraphPathname);
		}

		public void SaveGraphLegendAsPng(FittingGraph graph, Side side)
		{
			if (graph == null)
				return;

			// The legend is a new control outside the visual tree, so it needs an explicit size
			// plus Measure and Arrange before rendering, or it would render with no layout.
			var reportLegend = new ReportLegend();

			// Legend entries come from the graph's GraphControl; only entries whose element is
			// visible and marked visible for reports are copied.
			var legendItems = WPFUtilities.FindVisualDescendantByType<GraphControl>(graph).GetValue(LegendHelper.LegendItemsProperty) as ObservableCollection<LegendItemWrapper>;
			var shownLegendItems = new ObservableCollection<LegendItemWrapper>();
			foreach (var item in legendItems)
			{
				if (item.ActualItem is FrameworkElement element &&
					element.Visibility == Visibility.Visible &&
					(Visibility)element.GetValue(LegendHelper.ReportLegendVisibilityProperty) == Visibility.Visible)
				{
					shownLegendItems.Add(item);
				}
			}

			reportLegend.LegendItems = shownLegendItems;

			reportLegend.Width = LegendWidth;
			reportLegend.Height = LegendHeight;

			var legendSize = new Size(LegendWidth, LegendHeight);
			reportLegend.Measure(legendSize);
			reportLegend.Arrange(new Rect(new Point(0, 0), legendSize));

			var converted = WPFUtilities.BuildRenderTargetBitmapOfControl(reportLegend, 300.0);
			WPFUtilities.SaveToPng(converted, (side == Side.Right) ? RightGraphLegendPathname : LeftGraphLegendPathname);
		}

		/// <summary>
		/// True only when both the graph file and the legend file of the side exist.
		/// </summary>
		public static bool DoesMeasurementGraphAndLegendPngExist(Side side)
		{
			bool exists;

			exists = File.Exists((side == Side.Right) ? RightGraphPathname : LeftGraphPathname);
			exists &= File.Exists((side == Side.Right) ? RightGraphLegendPathname : LeftGraphLegendPathname);

			return (exists);
		}

		public static void DeleteAllMeasurementGraphAndLegendPng()
		{
			DeleteMeasurementGraphAndLegendPng(Side.Right);
			DeleteMeasurementGraphAndLegendPng(Side.Left);
		}

		/// <summary>
		/// A missing file is not an error, because File.Delete does nothing for a path that does
		/// not exist.
		/// </summary>
		public static void DeleteMeasurementGraphAndLegendPng(Side side)
		{
			File.Delete((side == Side.Right) ? RightGraphPathname : LeftGraphPathname);
			File.Delete((side == Side.Right) ? RightGraphLegendPathname : LeftGraphLegendPathname);
		}

		/// <summary>
		/// Evaluates REUG tolerance and prompts user to check that the Instrument is in the ear canal.
		/// </summary>
		/// <returns>True if we are prompting a repeat measurement to the user.</returns>
		private bool ProcessREUGCurves()
		{
			// Only sides with a device in CurrentSide are checked, using the last unaided curves
			// received. A critical error during the prompt returns false without saving. Answering
			// Yes returns true so the measurement runs again. Otherwise the curves are saved and
			// the session is marked dirty.
			Curve rightREUG = null;
			Curve leftREUG = null;
			var outOfTolerance = new SideHelper();
			SideHelper sides = new SideHelper(CurrentSide);

			if (HasRightDevice && sides.IsSideIncluded(Side.Right))
			{
				rightREUG = new Curve(RightUnaidedPoints);
				if (!_RightFI.AutoRealEarMeasurementDataManager.IsReugWithinTolerance(rightREUG))
				{
					outOfTolerance.Add(Side.Right);
				}
			}
			if (HasLeftDevice && sides.IsSideIncluded(Side.Left))
			{
				leftREUG = new Curve(LeftUnaidedPoints);
				if (!_LeftFI.AutoRealEarMeasurementDataManager.IsReugWithinTolerance(leftREUG))
				{
					outOfTolerance.Add(Side.Left);
				}
			}

			if (!outOfTolerance.IsNone)
			{
				var result = CustomMessageCore.SimpleCustomWpfMessageBox.Show(
					(outOfTolerance.Side == Side.Binaural) ?
					UITranslator.GetString(InspireStringEnums.InspireStringKeys.Tesla_AreSignificantlyDifferent_Message) :
					String.Format(System.Globalization.CultureInfo.InvariantCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys.Tesla_IsSignificantlyDifferent_Message), CommonFittingDataFunctions.GetSideText(outOfTolerance.Side)),
					UITranslator.GetString(InspireStringEnums.InspireStringKeys.Tesla_Information_Title),
					System.Windows.Forms.MessageBoxButtons.YesNo,
					CustomMessageCore.CustomMessageBoxIcon.Warning);

				if (HasCriticalError)
				{
					return false;
				}
				else if (result == CustomMessageCore.CustomMessageBoxResult.Yes)
				{
					return true;
				}
			}

			// The same side tests as above decide what is saved, so a side skipped in the check is
			// skipped here too and a null curve is never saved.
			if (HasRightDevice && sides.IsSideIncluded(Side.Right))
			{
				_RightFI.AutoRealEarMeasurementDataManager.SaveReug(rightREUG);
			}
			if (HasLeftDevice && sides.IsSideIncluded(Side.Left))
			{
				_LeftFI.AutoRealEarMeasurementDataManager.SaveReug(leftREUG);
			}
			IsDirty = true;

			return false;
		}

		// Mutes or un-mutes the hearing aids of the current side, or of all supported sides.
		private void MuteHearingAids(bool mute, bool muteCurrentSide = true)
		{
			AutoRealEarHelper.LogMessage(
				mute ? "MuteHearingAids: Muting the hearing aids." : "MuteHearingAids: Un-muting the hearing aids.");

			// By default the current side is used, as the tool's mute handlers do; State passes
			// false to cover every supported side.
			var sh = muteCurrentSide ? new SideHelper(CurrentSide) : new SideHelper(SupportedSide);

			if (sh.IsSideIncluded(Side.Right))
				RightMuteSideManager.SetMuteState(mute);

			if (sh.IsSideIncluded(Side.Left))
				LeftMuteSideManager.SetMuteState(mute);
		}

		/// <summary>
		/// The tool's parameters depend on CurrentSide, so they are set up again before the base
		/// class handles the change.
		/// </summary>
		protected override void OnSideChanged(EventArgs e)
		{
			InitializeToolParameters(SelectedTool);
			base.OnSideChanged(e);
		}
	}
	#endregion	// AutoRealEarViewModel Class
}
