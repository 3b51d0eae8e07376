/*
 * Backs the self-check panel for a binaural fitting. It builds a table of per-ear diagnostic rows
 * from each instrument's self-diagnostics state. It also drives the baseline and diagnostic
 * routines through SelfCheckManager's two command managers. The two commands exclude each other:
 * each is disabled while the other manager is in progress, and each toggles to cancel its own run.
 * A shared initiation handler subscribes to the running executor's progress, completion and
 * exception events; on completion these are removed, the instruction text is updated, the rows are
 * rebuilt and per-side completion text is shown. SetActive and SetInactive attach and detach every
 * handler, and SelfCheckManager must be assigned before activation or any command use.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Windows.Input;
using Zenrovio.DataTracking;
using Zenrovio.DataTracking.DataTrackingObjects;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.PatientTools.SelfCheck
{
	/// <summary>
	/// MEF export with NonShared creation, so each import receives a fresh view model with its own
	/// rows and command instances.
	/// </summary>
	[Export]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public class SelfCheckViewModel : BinauralFittingViewModel
	{
		#region Public Attributes & Properties
		/// <summary>
		/// Get-only, so bindings keep the same instance; callers clear and refill it rather than
		/// replacing it, and ObservableCollection reports each clear and add to the view.
		/// </summary>
		public ObservableCollection<SelfCheckResult> SelfCheckResults { get; } = new ObservableCollection<SelfCheckResult>();
        #endregion
        #region Constructor

        /// <summary>
        /// CreateResults runs after the base constructor because it reads HasLeftDevice,
        /// HasRightDevice and GetInstrument from the base class, so the table has rows before the
        /// first activation.
        /// </summary>
        [ImportingConstructor]
		public SelfCheckViewModel(IFittingViewModelContext context)
			: base(context)
		{
            CreateResults();
        }

        #endregion

        /// <summary>
        /// Returns the message for the first condition that fails, in this order: unsupported, no
        /// baseline, no result, then the score band. Callers pass -1 when there is no result, but
        /// that value is never compared, because the hasResult branch returns first.
        /// </summary>
        private string CreateToolTip(bool isSupported, bool hasBaseline, bool hasResult, int resultPercent)
        {
            string toolTip = null;
            if (!isSupported)
            {
                toolTip = UITranslator.GetString(InspireStringEnums.InspireStringKeys.ReceiverIsNotSupported);
            }
            else if (!hasBaseline)
            {
                toolTip = UITranslator.GetString(InspireStringEnums.InspireStringKeys.CheckStatusNotAvailableNoBaseline);
            }
            else if (!hasResult)
            {
                toolTip = UITranslator.GetString(InspireStringEnums.InspireStringKeys.CheckStatusNotAvailable);
            }
            else if (resultPercent > 75)
            {
                toolTip = UITranslator.GetString(InspireStringEnums.InspireStringKeys.CheckSucceedFineCanCloseDialog);
            }
            else if (resultPercent > 25)
            {
                toolTip = UITranslator.GetString(InspireStringEnums.InspireStringKeys.CheckSucceedFineButReceiverIsNotOkay);
            }
            else
            {
                toolTip = UITranslator.GetString(InspireStringEnums.InspireStringKeys.CheckFailedReceiverIsNotOkay);
            }
            return toolTip;
        }

        /// <summary>
        /// Only appends rows, so every caller other than the constructor clears SelfCheckResults
        /// first to avoid duplicates. The rows are receiver, microphone and circuit; a heart-rate
        /// sensor row is added only when a side reports a SoundPoint receiver.
        /// </summary>
        private void CreateResults()
        {
            // A side without a device leaves its instrument and diagnostics null. Every later
            // dereference sits behind && or ?: on these flags, so the null objects are never read.
            bool leftSupported = HasLeftDevice, rightSupported = HasRightDevice;
            IAudiologyInstrument leftInst = leftSupported ? GetInstrument(Side.Left).Instrument : null;
            IAudiologyInstrument rightInst = rightSupported ? GetInstrument(Side.Right).Instrument : null;
            // Receiver support needs a device whose instrument passes HasAny for the baseline and
            // check-status features. This flag gates every later read of SelfDiagnostics and
            // GetReceiverTypeForAcousticOptions.
            bool leftReceiverSupported = leftSupported && leftInst.HasAny(AudiologyFeature.SetSelfDiagnosticsBaseline, AudiologyFeature.LoadSelfDiagnosticsCheckStatus);
            bool rightReceiverSupported = rightSupported && rightInst.HasAny(AudiologyFeature.SetSelfDiagnosticsBaseline, AudiologyFeature.LoadSelfDiagnosticsCheckStatus);
            ISelfDiagnostics leftResult = leftReceiverSupported ? leftInst.SelfDiagnostics : null;
            ISelfDiagnostics rightResult = rightReceiverSupported ? rightInst.SelfDiagnostics : null;
            // A result needs a captured baseline and a completed state other than None; a
            // completed state without a baseline still counts as no result.
            bool leftHasBaseline = leftReceiverSupported && leftResult.BaselineCaptured;
            bool rightHasBaseline = rightReceiverSupported && rightResult.BaselineCaptured;
            bool leftHasResult = leftReceiverSupported && leftResult.BaselineCaptured && leftResult.DiagnosticsCompletedState != DiagnosticsCompletedState.None;
            bool rightHasResult = rightReceiverSupported && rightResult.BaselineCaptured && rightResult.DiagnosticsCompletedState != DiagnosticsCompletedState.None;

            // Receiver row: the score is ReceiverPercentGood, or -1 without a result. The same
            // expression feeds the tooltip, so the text and the score always agree.
            SelfCheckResults.Add(new SelfCheckResult
            {
                Description = UITranslator.GetString(InspireStringEnums.InspireStringKeys.CheckReceiver),
                IsLeftSupported = leftReceiverSupported,
                IsLeftBaselineSet = leftHasBaseline,
                HasLeftResult = leftHasResult,
                LeftResult = leftHasResult ? leftResult.ReceiverPercentGood : -1,
                LeftToolTip = CreateToolTip(leftReceiverSupported, leftHasBaseline, leftHasResult, leftHasResult ? leftResult.ReceiverPercentGood : -1),
                IsRightSupported = rightReceiverSupported,
                IsRightBaselineSet = rightHasBaseline,
                HasRightResult = rightHasResult,
                RightResult = rightHasResult ? rightResult.ReceiverPercentGood : -1,
                RightToolTip = CreateToolTip(rightReceiverSupported, rightHasBaseline, rightHasResult, rightHasResult ? rightResult.ReceiverPercentGood : -1)
            });

            // Microphone row scores the worse of the omni and directional microphones; for
            // example, omni 90 and directional 60 give 60 and the middle tooltip band. Its
            // baseline flags recompute the same value as leftHasBaseline and rightHasBaseline.
            SelfCheckResults.Add(new SelfCheckResult
            {
                Description = UITranslator.GetString(InspireStringEnums.InspireStringKeys.CheckMic),
                IsLeftSupported = leftReceiverSupported,
                IsLeftBaselineSet = leftReceiverSupported && leftResult.BaselineCaptured,
                HasLeftResult = leftHasResult,
                LeftResult = leftHasResult ? Math.Min(leftResult.OmniMicPercentGood, leftResult.DirMicPercentGood) : -1,
                LeftToolTip = CreateToolTip(leftReceiverSupported, leftHasBaseline, leftHasResult, leftHasResult ? Math.Min(leftResult.OmniMicPercentGood, leftResult.DirMicPercentGood) : -1),
                IsRightSupported = rightReceiverSupported,
                IsRightBaselineSet = rightReceiverSupported && rightResult.BaselineCaptured,
                HasRightResult = rightHasResult,
                RightResult = rightHasResult ? Math.Min(rightResult.OmniMicPercentGood, rightResult.DirMicPercentGood) : -1,
                RightToolTip = CreateToolTip(rightReceiverSupported, rightHasBaseline, rightHasResult, rightHasResult ? Math.Min(rightResult.OmniMicPercentGood, rightResult.DirMicPercentGood) : -1)
            });

            // Circuit row follows the receiver row's pattern, with CircuitPercentGood as the
            // score.
            SelfCheckResults.Add(new SelfCheckResult
            {
                Description = UITranslator.GetString(InspireStringEnums.InspireStringKeys.CheckCircuit),
                IsLeftSupported = leftReceiverSupported,
                IsLeftBaselineSet = leftReceiverSupported && leftResult.BaselineCaptured,
                HasLeftResult = leftHasResult,
                LeftResult = leftHasResult ? leftResult.CircuitPercentGood : -1,
                LeftToolTip = CreateToolTip(leftReceiverSupported, leftHasBaseline, leftHasResult, leftHasResult ? leftResult.CircuitPercentGood : -1),
                IsRightSupported = rightReceiverSupported,
                IsRightBaselineSet = rightReceiverSupported && rightResult.BaselineCaptured,
                HasRightResult = rightHasResult,
                RightResult = rightHasResult ? rightResult.CircuitPercentGood : -1,
                RightToolTip = CreateToolTip(rightReceiverSupported, rightHasBaseline, rightHasResult, rightHasResult ? rightResult.CircuitPercentGood : -1)
            });

            // Receiver type is queried only for sides whose receiver already passed the
            // self-diagnostics support check.
            bool leftRICsupported = leftReceiverSupported && leftInst.GetReceiverTypeForAcousticOptions() == RICReceiverTypeEnum.SoundPoint;
            bool rightRICsupported = rightReceiverSupported && rightInst.GetReceiverTypeForAcousticOptions() == RICReceiverTypeEnum.SoundPoint;
            // The row is added if either side qualifies; the other side then shows as unsupported
            // through its own flag.
            if (leftRICsupported || rightRICsupported)
            {
                // The sensor status is a boolean mapped to 100 or 0, which lands in the top or
                // bottom tooltip band. Support uses the SoundPoint flag, while the baseline and
                // result flags reuse the receiver-level values.
                SelfCheckResults.Add(new SelfCheckResult
                {
                    Description = UITranslator.GetString(InspireStringEnums.InspireStringKeys.CheckHeartRateSensor),
                    IsLeftSupported = leftRICsupported,
                    IsLeftBaselineSet = leftReceiverSupported && leftResult.BaselineCaptured,
                    HasLeftResult = leftHasResult,
                    LeftResult = leftHasResult ? (leftResult.HeartRateSensorIsGood ? 100 : 0) : -1,
                    LeftToolTip = CreateToolTip(leftRICsupported, leftHasBaseline, leftHasResult, leftHasResult ? (leftResult.HeartRateSensorIsGood ? 100 : 0) : -1),
                    IsRightSupported = rightRICsupported,
                    IsRightBaselineSet = rightReceiverSupported && rightResult.BaselineCaptured,
                    HasRightResult = rightHasResult,
                    RightResult = rightHasResult ? (rightResult.HeartRateSensorIsGood ? 100 : 0) : -1,
                    RightToolTip = CreateToolTip(rightRICsupported, rightHasBaseline, rightHasResult, rightHasResult ? (rightResult.HeartRateSensorIsGood ? 100 : 0) : -1)
                });
            }
        }

        #region Attributes & Properties

        /// <summary>
        /// Must be set before SetActive or any command use, because activation, command checks and
        /// button text all dereference it directly.
        /// </summary>
        public SelfDiagnosisManager SelfCheckManager { get; set; }
		private string _instructionText;
		/// <summary>
		/// The setter is private, so only prompt selection, progress updates and completion change
		/// the text; the equality check keeps unchanged text from raising PropertyChanged.
		/// </summary>
		public string InstructionText
		{
			get
			{
				return _instructionText;
			}

			private set
			{
				if (_instructionText != value)
				{
					_instructionText = value;
					RaisePropertyChanged(() => this.InstructionText);
				}
			}
		}

		/// <summary>
		/// Chooses the prompt inserted into the shared instruction template. A connected instrument
		/// that cannot run a baseline gets the run-self-check prompt; otherwise the prompt depends
		/// on whether the current side already has a baseline.
		/// </summary>
		private void SetInitialInstructionText()
		{
            // The Source check comes first, so HasBaseline is not consulted for a connected
            // instrument without baseline capability.
            if(GetACurrentFittingInstrument().Source == FittingInstrumentSource.ConnectedHearingInstrument && !CanRunBaseline)
            {
                InstructionText = string.Format(CultureInfo.InvariantCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys.SelfCheckStartViewInstructions), UITranslator.GetString(InspireStringEnums.InspireStringKeys.RunSelfCheckTitle));
                return;
            }

            if (!SelfCheckManager.HasBaseline(this.CurrentSide))
            {
                InstructionText = string.Format(CultureInfo.InvariantCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys.SelfCheckStartViewInstructions), UITranslator.GetString(InspireStringEnums.InspireStringKeys.SetBaseline));
            }
            else
            {
                InstructionText = string.Format(CultureInfo.InvariantCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys.SelfCheckStartViewInstructions), UITranslator.GetString(InspireStringEnums.InspireStringKeys.RunSelfCheckTitle));
            }
		}

		private string _rightCompletionInfo;
		/// <summary>
		/// Per-side completion text: cleared on activation, on side change and at each routine
		/// start, and filled from the completed event's description.
		/// </summary>
		public string RightCompletionInfo
		{
			get
			{
				return _rightCompletionInfo;
			}
			set
			{
				if (_rightCompletionInfo != value)
				{
					_rightCompletionInfo = value;
					RaisePropertyChanged(() => this.RightCompletionInfo);
				}
			}
		}

		private string _leftCompletionInfo;
		/// <summary>
		/// Left counterpart of RightCompletionInfo, with the same lifecycle.
		/// </summary>
		public string LeftCompletionInfo
		{
			get
			{
				return _leftCompletionInfo;
			}
			set
			{
				if (_leftCompletionInfo != value)
				{
					_leftCompletionInfo = value;
					RaisePropertyChanged(() => this.LeftCompletionInfo);
				}
			}
		}

		#region Commands
		private DelegateCommand _runSetBaselineCommand;
		/// <summary>
		/// Created on the first read of the property; SetActive uses ?. on the backing field
		/// because the view may not have read the command yet.
		/// </summary>
		public ICommand RunSetBaselineCommand
		{
			get
			{
				if (_runSetBaselineCommand == null)
				{
					_runSetBaselineCommand = new DelegateCommand(ExecuteRunSetBaseline, CanExecuteRunSetBaseline);
				}

				return _runSetBaselineCommand;
			}
		}

		/// <summary>
		/// Toggles: while a baseline run is in progress, the same command cancels it. Otherwise, if
		/// the current side already has a baseline, the user must answer Yes; No returns before
		/// anything starts or is tracked.
		/// </summary>
		private void ExecuteRunSetBaseline(object parameter)
		{
			if (SelfCheckManager.BaselineCommandManager.InProgress)
			{
				SelfCheckManager.BaselineCommandManager.Cancel();
			}
			else
			{
                // Analytics payload; the fixed strings label where the routine was run from and
                // which routine ran.
                SelfCheckData data = new SelfCheckData();
                data.RunFrom = "Patient Tools";
                data.Routine = "Set Baseline";

                if (SelfCheckManager.HasBaseline(this.CurrentSide))
				{
					if (Zenrovio.Inspire.Framework.CustomMessageCore.SimpleCustomWpfMessageBox.Show(CreateMessage(this.CurrentSide, SelfCheckManager.HasBaseline(Side.Right), SelfCheckManager.HasBaseline(Side.Left)),
							 UITranslator.GetString(InspireStringEnums.InspireStringKeys.Warning4Word),
							 System.Windows.Forms.MessageBoxButtons.YesNo,
							 CustomMessageBoxIcon.Question) == CustomMessageBoxResult.No)
					{
						return;
					}
				}

				// Set before Begin so the completion and exception handlers, which read this flag,
				// report the run as a baseline; the completion handler resets it.
				_wasBaselineRun = true;
				SelfCheckManager.BaselineCommandManager.Begin(this.CurrentSide);

                // Tracked only after Begin, so a declined confirmation or a cancel records
                // nothing.
                TrackData.TrackSelfCheck(data);
            }
		}

		/// <summary>
		/// Builds the confirmation text: a sentence naming which receiver already has a baseline, a
		/// blank line, then the general warning. Both sides set with side Both gives the
		/// both-receivers sentence. Otherwise right is checked before left, so Both with only the
		/// right set names the right receiver. If no case matches, the text starts with the blank
		/// line.
		/// </summary>
		private static string CreateMessage(Side currentSide, bool rightSideHasBaseline, bool leftSideHasBaseline)
		{
			string message = "";
			if (rightSideHasBaseline && leftSideHasBaseline && currentSide == Side.Both)
			{
				message = UITranslator.GetString(InspireStringEnums.InspireStringKeys.BaselineAlreadySetForBothReceivers);
			}
			else
			{
				if (rightSideHasBaseline && (currentSide == Side.Right || currentSide == Side.Both))
				{
					message = UITranslator.GetString(InspireStringEnums.InspireStringKeys.BaselineAlreadySetForRightReceiver);
				}
				else if (leftSideHasBaseline && (currentSide == Side.Left || currentSide == Side.Both))
				{
					message = UITranslator.GetString(InspireStringEnums.InspireStringKeys.BaselineAlreadySetForLeftReceiver);
				}
			}

			message += "\r\n\r\n";
			message += UITranslator.GetString(InspireStringEnums.InspireStringKeys.BaselineWarningMessage);

			return message;
		}

		/// <summary>
		/// Disabled while the diagnostic run is in progress or when the baseline manager finds no
		/// valid side for the current selection, so the two commands cannot start overlapping runs.
		/// </summary>
		private bool CanExecuteRunSetBaseline(object parameter)
		{
			return !SelfCheckManager.TestCommandManager.InProgress
				&& SelfCheckManager.BaselineCommandManager.DetermineValidSideForFeature(CurrentSide) != Side.None;
		}

		/// <summary>
		/// Fixed label, unlike RunSelfCheckButtonText, which switches to Cancel.
		/// </summary>
		public string RunSetBaselineButtonText
		{
			get
			{
				return UITranslator.GetString(InspireStringEnums.InspireStringKeys.SetBaseline);
			}
		}

		/// <summary>
		/// Read live from the manager; the initiation and completion handlers raise PropertyChanged
		/// for it so the view re-reads it.
		/// </summary>
		public bool IsBaselineInProgress
		{
			get
			{
				return SelfCheckManager.BaselineCommandManager.InProgress;
			}
		}

		/// <summary>
		/// Baseline state for whichever side is currently selected.
		/// </summary>
		public bool IsBaselineSet
		{
			get
			{
				return SelfCheckManager.HasBaseline(this.CurrentSide);
			}
		}

		/// <summary>
		/// SupportsFeature checks both ears, so a single ear with the check-status feature makes
		/// this false for the pair.
		/// </summary>
		public bool CanRunBaseline
		{
			get
			{
				// NOTE: feature id = 167 is only supported on Legacy Remote. Primus will be returning feature id 156 in support of the same
				// functionality.
				return SupportsFeature(AudiologyFeature.SetSelfDiagnosticsBaseline) && !SupportsFeature(AudiologyFeature.LoadSelfDiagnosticsCheckStatus);
			}
		}

		/// <summary>
		/// True when either ear's instrument definition supports the feature; the ?. chain yields
		/// null for a missing instrument, and == true turns that null into false.
		/// </summary>
		public bool SupportsFeature(AudiologyFeature audiologyFeature)
		{
            return
                GetInstrument(Side.Right)?.Instrument?.Definition.SupportsAudiologyFeature(audiologyFeature) == true ||
                GetInstrument(Side.Left)?.Instrument?.Definition.SupportsAudiologyFeature(audiologyFeature) == true;
		}

		private DelegateCommand _runSelfCheckCommand;
		/// <summary>
		/// Created lazily, like RunSetBaselineCommand.
		/// </summary>
		public ICommand RunSelfCheckCommand
		{
			get
			{
				if (_runSelfCheckCommand == null)
				{
					_runSelfCheckCommand = new DelegateCommand(ExecuteRunSelfCheck, CanExecuteRunSelfCheck);
				}

				return _runSelfCheckCommand;
			}
		}

		/// <summary>
		/// Toggles like the baseline command: it cancels an in-progress diagnostic run, otherwise
		/// it starts one for the current side and tracks it. It never sets _wasBaselineRun, so the
		/// handlers report this run as a self-check.
		/// </summary>
		private void ExecuteRunSelfCheck(object parameter)
		{
			if (SelfCheckManager.TestCommandManager.InProgress)
			{
				SelfCheckManager.TestCommandManager.Cancel();
			}
			else
			{
                SelfCheckData data = new SelfCheckData();
                data.RunFrom = "Patient Tools";
                data.Routine = "Run Diagnostic";

                SelfCheckManager.TestCommandManager.Begin(this.CurrentSide);

                TrackData.TrackSelfCheck(data);
            }
		}

		/// <summary>
		/// Mirror of CanExecuteRunSetBaseline: blocked while a baseline run is in progress or when
		/// the test manager finds no valid side.
		/// </summary>
		private bool CanExecuteRunSelfCheck(object parameter)
		{
			return !SelfCheckManager.BaselineCommandManager.InProgress 
				&& SelfCheckManager.TestCommandManager.DetermineValidSideForFeature(CurrentSide) != Side.None;
		}

		/// <summary>
		/// Shows Cancel while the diagnostic run is in progress, matching ExecuteRunSelfCheck's
		/// cancel branch; the handlers raise PropertyChanged for it at start and end.
		/// </summary>
		public string RunSelfCheckButtonText
		{
			get
			{
				return SelfCheckManager.TestCommandManager.InProgress
					? UITranslator.GetString(InspireStringEnums.InspireStringKeys.CancelBtn)
					: UITranslator.GetString(InspireStringEnums.InspireStringKeys.RunSelfCheckTitle);
			}
		}
		#endregion

		#region Override members
		/// <summary>
		/// Activation resets the prompt and completion text and subscribes to side changes, to both
		/// managers' initiation events and to each present instrument's events. It then refreshes
		/// command state and rebuilds the rows from current diagnostics. SetInactive removes these
		/// subscriptions, so each activation must be paired with it to avoid doubled handlers.
		/// </summary>
		protected override void SetActive()
		{
			base.SetActive();

			this.SetInitialInstructionText();

			this.RightCompletionInfo = null;
			this.LeftCompletionInfo = null;

			this.SideChanged += new EventHandler(SelfCheckViewModel_SideChanged);
			SelfCheckManager.BaselineCommandManager.FeatureCommandInitiated += new EventHandler<SideEventArgs>(SelfCheckManager_FeatureCommandInitiated);
			SelfCheckManager.TestCommandManager.FeatureCommandInitiated += new EventHandler<SideEventArgs>(SelfCheckManager_FeatureCommandInitiated);

			if (HasRightDevice)
			{
				AttachToFittingInstrumentChangedEvents(GetInstrument(Side.Right));
			}
			if (HasLeftDevice)
			{
				AttachToFittingInstrumentChangedEvents(GetInstrument(Side.Left));
			}

			_runSetBaselineCommand?.FireCanExecuteChanged();
			_runSelfCheckCommand?.FireCanExecuteChanged();

            // Cleared first because CreateResults only appends.
            SelfCheckResults.Clear();
            CreateResults();
        }

		/// <summary>
		/// Reverses SetActive's subscriptions; removing a newly created delegate works because
		/// delegate equality compares the target and the method.
		/// </summary>
		protected override void SetInactive()
		{
			if (HasRightDevice)
			{
				DetachFromFittingInstrumentChangedEvents(GetInstrument(Side.Right));
			}
			if (HasLeftDevice)
			{
				DetachFromFittingInstrumentChangedEvents(GetInstrument(Side.Left));
			}

			SelfCheckManager.BaselineCommandManager.FeatureCommandInitiated -= new EventHandler<SideEventArgs>(SelfCheckManager_FeatureCommandInitiated);
			SelfCheckManager.TestCommandManager.FeatureCommandInitiated -= new EventHandler<SideEventArgs>(SelfCheckManager_FeatureCommandInitiated);
			this.SideChanged -= new EventHandler(SelfCheckViewModel_SideChanged);

			base.SetInactive();
		}
		#endregion

		#region Event Handlers/Events
		/// <summary>
		/// Raised with true when either routine is initiated and with false when it completes.
		/// </summary>
		public event EventHandler<SelfCheckRoutineIsRunningChangedEventArgs> SelfCheckRoutineIsRunningChanged;

		/// <summary>
		/// Does nothing when no handler is attached.
		/// </summary>
		private void FireSelfCheckRoutineIsRunningChanged(bool isRunning)
		{
			if (SelfCheckRoutineIsRunningChanged != null)
			{
				SelfCheckRoutineIsRunningChanged(this, new SelfCheckRoutineIsRunningChangedEventArgs(isRunning));
			}
		}

		/// <summary>
		/// Shared by both command managers. It clears completion text and refreshes the button
		/// text, progress flag and command states, so the other routine becomes disabled. It then
		/// subscribes to the sender executor's progress, completion and exception events; the
		/// completion handler removes them, so each run subscribes once.
		/// </summary>
		private void SelfCheckManager_FeatureCommandInitiated(object sender, SideEventArgs e)
		{
			this.RightCompletionInfo = null;
			this.LeftCompletionInfo = null;

			RaisePropertyChanged(() => this.RunSelfCheckButtonText);
			RaisePropertyChanged(() => this.IsBaselineInProgress);
			FireSelfCheckRoutineIsRunningChanged(true);

			_runSetBaselineCommand.FireCanExecuteChanged();
			_runSelfCheckCommand.FireCanExecuteChanged();

			(sender as FeatureCommandExecutor).FeatureCommandProgress += SelfCheckManager_FeatureCommandProgress;
			(sender as FeatureCommandExecutor).FeatureCommandCompleted += new EventHandler<FeatureCommandCompletedEventArgs>(SelfCheckManager_FeatureCommandCompleted);
			(sender as FeatureCommandExecutor).UnexpectedExceptionEaten += new UnexpectedExceptionEatenEventHandler(SelfCheckManager_UnexpectedExceptionEaten);
		}

		/// <summary>
		/// While a routine runs, each progress description replaces the instruction text.
		/// </summary>
		private void SelfCheckManager_FeatureCommandProgress(object sender, FeatureCommandProgressArgs e)
		{
			InstructionText = e.ProgressDescription;
		}

		/// <summary>
		/// Shows an error naming the current side and the routine, chosen by _wasBaselineRun;
		/// cleanup stays with the completion handler.
		/// </summary>
		void SelfCheckManager_UnexpectedExceptionEaten(object sender, UnexpectedExceptionEatenEventArgs e)
		{
			Zenrovio.Inspire.Framework.CustomMessageCore.SimpleCustomWpfMessageBox.Show(string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys.SelfCheckErrorMsgUnexpected), SideEnumTranslator.GetTranslatedAudiologySide(this.CurrentSide), (_wasBaselineRun ? UITranslator.GetString(InspireStringEnums.InspireStringKeys.SetBaseline) : UITranslator.GetString(InspireStringEnums.InspireStringKeys.RunSelfCheckTitle))),
							UITranslator.GetString(InspireStringEnums.InspireStringKeys.ErrorOccuredCaption), 
							System.Windows.Forms.MessageBoxButtons.OK,
							CustomMessageBoxIcon.Error);
		}

		/// <summary>
		/// Unsubscribes first so the next initiation starts with a single set of handlers.
		/// _wasBaselineRun picks the follow-up instruction and is then reset. The rows are rebuilt
		/// from the instruments' current diagnostics before per-side completion text is shown.
		/// </summary>
		private void SelfCheckManager_FeatureCommandCompleted(object sender, FeatureCommandCompletedEventArgs e)
		{
			(sender as FeatureCommandExecutor).FeatureCommandProgress -= SelfCheckManager_FeatureCommandProgress;
			(sender as FeatureCommandExecutor).FeatureCommandCompleted -= new EventHandler<FeatureCommandCompletedEventArgs>(SelfCheckManager_FeatureCommandCompleted);
			(sender as FeatureCommandExecutor).UnexpectedExceptionEaten -= new UnexpectedExceptionEatenEventHandler(SelfCheckManager_UnexpectedExceptionEaten);

			if (_wasBaselineRun)
			{
				this.InstructionText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.SelfCheckBaselineInstructions);
			}
			else
			{
				this.InstructionText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.SelfCheckRoutineInstructions);
			}
			_wasBaselineRun = false;

			RaisePropertyChanged(() => this.RunSelfCheckButtonText);
			RaisePropertyChanged(() => this.IsBaselineInProgress);
			FireSelfCheckRoutineIsRunningChanged(false);

			_runSetBaselineCommand.FireCanExecuteChanged();
			_runSelfCheckCommand.FireCanExecuteChanged();

            SelfCheckResults.Clear();
            CreateResults();

            // A side whose info is null or Noop keeps the null that was set when the run started.
            if (e.RightCompletedInfo != null && e.RightCompletedInfo.CompletedStatus != FeatureCommandCompletedStatus.Noop)
			{
				this.RightCompletionInfo = e.RightCompletedInfo.Description;
			}
			if (e.LeftCompletedInfo != null && e.LeftCompletedInfo.CompletedStatus != FeatureCommandCompletedStatus.Noop)
			{
				this.LeftCompletionInfo = e.LeftCompletedInfo.Description;
			}
		}

		/// <summary>
		/// Both instrument events only refresh command availability;
		/// DetachFromFittingInstrumentChangedEvents must receive the same instruments to remove
		/// these handlers.
		/// </summary>
		private void AttachToFittingInstrumentChangedEvents(FittingInstrument fi)
		{
			fi.ReadCompleteStateChanged += new EventHandler(FittingInstrument_ReadCompleteStateChanged);
			fi.SameInstrumentConnectedChanged += new EventHandler(FittingInstrument_SameInstrumentConnectedChanged);
		}

		private void DetachFromFittingInstrumentChangedEvents(FittingInstrument fi)
		{
			fi.ReadCompleteStateChanged -= new EventHandler(FittingInstrument_ReadCompleteStateChanged);
			fi.SameInstrumentConnectedChanged -= new EventHandler(FittingInstrument_SameInstrumentConnectedChanged);
		}

		private void FittingInstrument_SameInstrumentConnectedChanged(object sender, EventArgs e)
		{
			// Command state may have changed, notify the UI
			_runSetBaselineCommand.FireCanExecuteChanged();
			_runSelfCheckCommand.FireCanExecuteChanged();
		}

		private void FittingInstrument_ReadCompleteStateChanged(object sender, EventArgs e)
		{
			// Read Complete state may have changed, notify the UI
			_runSetBaselineCommand.FireCanExecuteChanged();
			_runSelfCheckCommand.FireCanExecuteChanged();
		}

		/// <summary>
		/// A side change recomputes the prompt for the new side and clears completion text and
		/// command state, but leaves the rows and subscriptions as they are.
		/// </summary>
		private void SelfCheckViewModel_SideChanged(object sender, EventArgs e)
		{
			this.SetInitialInstructionText();

			this.RightCompletionInfo = null;
			this.LeftCompletionInfo = null;
			
			_runSetBaselineCommand.FireCanExecuteChanged();
			_runSelfCheckCommand.FireCanExecuteChanged();
		}
		/// <summary>
		/// True from the moment a confirmed baseline run begins until its completion; the exception
		/// and completion handlers read it to name the routine and choose the follow-up text.
		/// </summary>
		private bool _wasBaselineRun;
		#endregion
	}
	#endregion
}
