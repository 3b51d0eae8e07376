/*
 * Runs a multi-step speech-mapping wizard over the current fitting and sets the fitting up for it
 * while the wizard is shown. The constructor picks the sides that take part, builds the
 * calibration and graph panels, and chains the steps into a linked list. Button handlers then move
 * between steps through MoveToNode, using either the list order or the cancel, retry and
 * patient-calibration jump maps. Show switches to the star-normal memory, sets directionality to 0
 * and the listed time constants to 1, and forces the capture mode. Hide stops real time, writes
 * the saved values back, and returns to the earlier side unless the user picked one.
 * InputSupportedSideHelper, the set of taking-part sides, is shared by the gauges, graphs, memory
 * choice and top-panel decoration.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Zenrovio.DataTracking;
using Zenrovio.Graphing.GraphControl;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.SoundEnvironments;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Inspire.Main.Directors;
using Zenrovio.Inspire.Main.MediaPlayer;
using Zenrovio.Inspire.Main.RealTimeCapture;
using Zenrovio.Inspire.Main.SoundCalibration;
using Zenrovio.Shared.Controls.Widgets;

namespace Zenrovio.Inspire.Main.SpeechMapping
{
	/// <summary>
	/// Each step is built with a reference to this director. The internal members (real time, top
	/// panel content, side selection, sound mediator, disconnected-side helpers) are the surface
	/// those steps can reach. Show must run before Hide so the saved values exist, and Dispose
	/// needs the panels the constructor built.
	/// </summary>
	public class SpeechMappingWizardDirector : FittingDirector
	{
		private IManipulateSpeechMappingWizardControls _IManipulateWizardControls;
		private RealTimeInputGaugePanel _InputGaugePanel;
		private RealTimeInputGaugeController _InputGaugeController;
		private SpeechMappingSideButtonDecorator _CalibrationSideButtonDecorator;
		private SpeechMappingSideButtonDecorator _GraphsSideButtonDecorator;
		/// <summary>
		/// Step currently on screen. It is set by the constructor and StartWizard, and otherwise
		/// only by MoveToNode after the Hide/Show handover.
		/// </summary>
		private LinkedListNode<ISpeechMappingWizardStep> _CurrentWizardNode;
		private SpeechMappingTargetCurveVisibilityHandler _TargetCurveVisibilityHandler;
		private SpeechMappingAudiogramCurvesVisibilityHandler _AudiogramCurvesVisibilityHandler;
		private SpeechMappingSpeakerCalibrationPanel _SpeakerCalibrationPanel;
		private DoubleBufferedPanel _GraphsPanel;
		private AntiAliasLabel _TopPanelLabel;
		private LegacyMainGraphDecorator _MainGraphDecorator;
		private SpeechMappingGraphDecorator _RightSpeechMappingGraphDecorator;
		private SpeechMappingGraphDecorator _LeftSpeechMappingGraphDecorator;
		private SideHelper _InputSupportedSideHelper;
		/// <summary>
		/// Capture mode, side and pause state taken in Show/SetupForSpeechMapping and written back
		/// in Hide/RestoreAfterSpeechMapping.
		/// </summary>
		private RealTimeDataType _SavedDataCaptureMode;
		private Side _SavedSide;
		private bool _SavedRealTimePaused;
		/// <summary>
		/// Set only by State_SideChanged. Side changes made through SelectSide, or made in Show
		/// before the handler is attached, do not set it. When it is true, Hide leaves the user's
		/// side instead of returning to _SavedSide.
		/// </summary>
		private bool _WasSideChangedByUser;
		/// <summary>
		/// Target level for the calibration meters and the sound mediator: the medium target level
		/// preference, or 65 when that preference is zero or negative.
		/// </summary>
		private int _averageInputLevel;
		private SpeechMappingSoundMediator _SpeechMappingSoundMediator;
		/// <summary>
		/// Order used by Next (and Previous). Steps are appended in the constructor and never
		/// removed.
		/// </summary>
		private LinkedList<ISpeechMappingWizardStep> _WizardOrder = new LinkedList<ISpeechMappingWizardStep>();
		/// <summary>
		/// Finds a step's node by id, so jump targets can be reached without walking the list.
		/// </summary>
		private Dictionary<SpeechMappingWizardSteps, LinkedListNode<ISpeechMappingWizardStep>> _WizardStepMap = new Dictionary<SpeechMappingWizardSteps, LinkedListNode<ISpeechMappingWizardStep>>();
		/// <summary>
		/// For the cancel, retry and patient-calibration buttons, each map gives the target step
		/// for the current step. A current step with no entry makes that button move nowhere.
		/// </summary>
		private Dictionary<SpeechMappingWizardSteps, SpeechMappingWizardSteps> _CancelStepMap = new Dictionary<SpeechMappingWizardSteps, SpeechMappingWizardSteps>();
		private Dictionary<SpeechMappingWizardSteps, SpeechMappingWizardSteps> _RetryStepMap = new Dictionary<SpeechMappingWizardSteps, SpeechMappingWizardSteps>();
		private Dictionary<SpeechMappingWizardSteps, SpeechMappingWizardSteps> _PatientCalibrationStepMap = new Dictionary<SpeechMappingWizardSteps, SpeechMappingWizardSteps>();

		/// <summary>
		/// Checked state of these three adapters feeds the auto-center criteria in
		/// SetupForSpeechMapping, and they are shared with the target curve visibility handler.
		/// </summary>
		private SpeechMappingDisplaySoftAdapter _SoftAdapter = new SpeechMappingDisplaySoftAdapter(false);
		private SpeechMappingDisplayAverageAdapter _AverageAdapter = new SpeechMappingDisplayAverageAdapter(true);
		private SpeechMappingDisplayLoudAdapter _LoudAdapter = new SpeechMappingDisplayLoudAdapter(false);
		/// <summary>
		/// -1 means no memory has been saved. SetStarNormalMemory stores the pre-wizard memory only
		/// while this is -1, so the repeated calls on side changes keep the first value.
		/// RestoreAfterSpeechMapping resets it to -1.
		/// </summary>
		private int _SavedCurrentMemoryIndex = -1;
		/// <summary>
		/// int.MinValue means no session is active, and State_MemoryChanged checks memory changes
		/// only while this holds a real index.
		/// </summary>
		private int _memoryIndexUsedForSpeechMapping = int.MinValue;
		/// <summary>
		/// Per side, the positions of the time constant adjustments before they were set to 1,
		/// keyed by adjustment name.
		/// </summary>
		private Dictionary<Side, Dictionary<string, int>> _SavedTimeConstants = new Dictionary<Side, Dictionary<string, int>>();
		/// <summary>
		/// Per side, the directionality position before it was set to 0.
		/// </summary>
		private Dictionary<Side, int> _SavedMicSettings = new Dictionary<Side, int>();
		/// <summary>
		/// Instrument adjustments set to position 1 during the wizard. A name the instrument does
		/// not have is skipped both when saving and when restoring.
		/// </summary>
		private string[] _TimeConstantAdjustmentNames = new string[] { "CompressionAttackRelease", "MachineNoiseAttackRelease", "NoiseOnlyAttackRelease", "OwnSpeechAttackRelease", "WindNoiseAttackRelease" };
		/// <summary>
		/// Whole-wizard real-time flag checked by StartRealTime() and StopRealTime. The single-side
		/// start path also sets it once an instrument actually starts.
		/// </summary>
		private bool startedRealTime = false;
		/// <summary>
		/// Per-side start flags, keyed only by Right and Left. The constructor seeds both so the
		/// indexer reads in GetStartedRealTimeForSide find a key.
		/// </summary>
		private Dictionary<Side, bool> _realTimeStartedPerSide = new Dictionary<Side, bool>(2);
		/// <summary>
		/// Sides whose instrument could not communicate when Show ran. Show rebuilds this each
		/// time.
		/// </summary>
		private SideHelper _LiveDisconnectedPreWizardShowSide = new SideHelper();
		/// <summary>
		/// Sides that lost their live connection while the wizard was shown, filled by
		/// FittingInstrument_SameInstrumentConnectedChanged.
		/// </summary>
		private SideHelper _LiveDisconnectedPostWizardShowSide = new SideHelper();

		public SpeechMappingWizardDirector(SpeechMappingWizardForm speechMappingWizardForm)
			: base(speechMappingWizardForm)
		{
			TargetAccessUserPreferencesFacade targetAccessPreferencesFacade = new TargetAccessUserPreferencesFacade();
			// Example: a medium target preference of 0 gives 65, and a preference of 70 gives 70.
			_averageInputLevel = targetAccessPreferencesFacade.TargetLevelMedium <= 0 ? 65 : targetAccessPreferencesFacade.TargetLevelMedium;

			_realTimeStartedPerSide.Add(Side.Right, false);
			_realTimeStartedPerSide.Add(Side.Left, false);

			_IManipulateWizardControls = speechMappingWizardForm.IManipulateSpeechMappingWizardControls;
			_InputGaugePanel = speechMappingWizardForm.InputGaugePanel;
			_IManipulateWizardControls.NextButtonClick += NextButton_Click;
			_IManipulateWizardControls.CloseButtonClick += CloseButton_Click;
			_IManipulateWizardControls.RetryButtonClick += RetryButtonClick;
			_IManipulateWizardControls.RecaptureButtonClick += RecaptureButton_Click;
			_IManipulateWizardControls.CancelButtonClick += CancelButton_Click;

			_IManipulateWizardControls.SoundCalibrationButtonClick += SoundCalibrationButton_Click;
			_IManipulateWizardControls.PatientCalibrationButtonClick += PatientCalibrationButtonClick;

			// Starts from every supported side and copies into _InputSupportedSideHelper only the
			// sides that pass the test below, so the input helper is a subset of
			// State.SupportedSide.
			SideHelper supportedSideHelper = new SideHelper(State.SupportedSide);
			_InputSupportedSideHelper = new SideHelper();

			// A side takes part in input calibration only if real-time calibration is supported on
			// it and its instrument is absent or not a ZenrovioSingleChip CROS/BiCROS device. Any
			// other side has its calibration meter hidden.
			foreach (Side side in supportedSideHelper.SingleSideIterator.Reverse())
			{
				if (State.FittingDataManager.RealTimeManager.IsRealTimeSupported(side, RealTimeSupport.Calibration, false) && (State.GetFittingInstrument(side).Instrument == null || State.GetFittingInstrument(side).Instrument.CrosBiCrosDeviceType != CrosBiCrosDeviceType.ZenrovioSingleChip))
				{
					_InputSupportedSideHelper.Add(side);
					// A side that takes part aims its calibration meter at the average input
					// level.
					_InputGaugePanel.GetCalibrationMeter(side).TargetValue = _averageInputLevel;
				}
				else
				{
					_InputGaugePanel.GetCalibrationMeter(side).Visible = false;
				}
			}

			// Must come after the side loop. CreateGraphsPanel sets up graphs only for the sides
			// already in InputSupportedSideHelper. CreateSpeakerCalibrationPanel also reads
			// SpeechMappingSoundMediator, which creates the mediator on first use.
			CreateSpeakerCalibrationPanel();
			CreateGraphsPanel();

			// When the system has not been sound calibrated, this step becomes the first node.
			// SoundCalibrationButton_Click moves past it once calibration succeeds.
			if (!SoundCalibrationState.WasSystemCalibrated())
			{
				AddWizardStep(new STSoundCalibrationRequiredWizardStep(this));
			}

			AddWizardStep(new WelcomeWizardStep(this));
			AddWizardStep(new CalibrationWizardStep(this));
			AddWizardStep(new PreCaptureWizardStep(this));
			AddWizardStep(new CaptureWizardStep(this));
			// Steps are appended in order, so Next walks Welcome, Calibration, PreCapture,
			// Capture, Final.
			AddWizardStep(new FinalWizardStep(this, State.LeftFittingInstrument, State.RightFittingInstrument));

			// Cancelling during patient calibration returns to Welcome, and cancelling during
			// speech capture returns to PreSpeechCapture. Other steps keep their place after their
			// own Cancel runs.
			_CancelStepMap.Add(SpeechMappingWizardSteps.PatientCalibration, SpeechMappingWizardSteps.Welcome);
			_CancelStepMap.Add(SpeechMappingWizardSteps.SpeechCapture, SpeechMappingWizardSteps.PreSpeechCapture);

			// Retry uses the same targets as cancel but does not call the step's Cancel or stop
			// sounds.
			_RetryStepMap.Add(SpeechMappingWizardSteps.PatientCalibration, SpeechMappingWizardSteps.Welcome);
			_RetryStepMap.Add(SpeechMappingWizardSteps.SpeechCapture, SpeechMappingWizardSteps.PreSpeechCapture);

			// The patient calibration button on Welcome jumps ahead to PreSpeechCapture. On every
			// other listed step it goes back to Welcome.
			_PatientCalibrationStepMap.Add(SpeechMappingWizardSteps.Welcome, SpeechMappingWizardSteps.PreSpeechCapture);
			_PatientCalibrationStepMap.Add(SpeechMappingWizardSteps.PatientCalibration, SpeechMappingWizardSteps.Welcome);
			_PatientCalibrationStepMap.Add(SpeechMappingWizardSteps.SpeechCapture, SpeechMappingWizardSteps.Welcome);
			_PatientCalibrationStepMap.Add(SpeechMappingWizardSteps.PreSpeechCapture, SpeechMappingWizardSteps.Welcome);
			_PatientCalibrationStepMap.Add(SpeechMappingWizardSteps.Final, SpeechMappingWizardSteps.Welcome);

			// Ready for StartWizard, which also resets to the first node before showing it.
			_CurrentWizardNode = _WizardOrder.First;
		}

		/// <summary>
		/// Attached in Show and detached in Hide for both instruments. When an instrument stops
		/// communicating, its sounds are cancelled and its side is recorded as lost during the
		/// wizard.
		/// </summary>
		private void FittingInstrument_SameInstrumentConnectedChanged(object sender, EventArgs e)
		{
			FittingInstrument lfi = sender as FittingInstrument;
			if (!lfi.CanCommunicateWithLiveInstrument)
			{
				SpeechMappingSoundMediator.Cancel(lfi.Side);
				LiveDisconnectedPostWizardShowSide.Add(lfi.Side);
			}
		}

		/// <summary>
		/// Cancels sounds for every taking-part side in one call, not only the current side.
		/// </summary>
		public void CancelSounds()
		{
			this.SpeechMappingSoundMediator.Cancel(_InputSupportedSideHelper.Side);
		}

		#region FittingDirector Interface

		public override void Show()
		{
			base.Show();

			// Taken before any side gesture in this method or in SetupForSpeechMapping, so Hide
			// can return to the side that was current before the wizard.
			_SavedSide = State.CurrentSide;
			_WasSideChangedByUser = false;
			UpdateRealTimeCaptureSide();
			// Setup runs before the side pruning below, so star-normal memory and adjustment
			// saving use the input sides as the constructor left them.
			SetupForSpeechMapping();

			State.FittingDataManager.GetInstrument(Side.Left).SameInstrumentConnectedChanged += FittingInstrument_SameInstrumentConnectedChanged;
			State.FittingDataManager.GetInstrument(Side.Right).SameInstrumentConnectedChanged += FittingInstrument_SameInstrumentConnectedChanged;

			// A new gauge controller is made for each Show because Hide disposes it and sets the
			// field to null.
			if (_InputGaugeController == null)
			{
				_InputGaugeController = new RealTimeInputGaugeController(State, _InputGaugePanel, RealTimePresentationMediator);
			}

			// Drops sides whose current memory is disabled, or one side when the star-normal
			// memories differ. The forced side selection below then sees the pruned set.
			RemoveDisabledMemorySideAndIncompatibleStarNormalSide();

			// When fewer sides take part than are supported, the current side is switched to the
			// remaining one. Any value other than Left selects the right side.
			if (State.SupportedSide != _InputSupportedSideHelper.Side)
			{
				if (_InputSupportedSideHelper.Side == Side.Left)
				{
					if (State.CurrentSide != Side.Left)
					{
						Controller.Gesture_SelectLeftSideButtonClicked();
					}
				}
				else
				{
					if (State.CurrentSide != Side.Right)
					{
						Controller.Gesture_SelectRightSideButtonClicked();
					}
				}
			}

			// Both disconnected-side helpers restart empty on every Show. Only the pre-show set is
			// rebuilt here from the current connection state.
			LiveDisconnectedPreWizardShowSide.Side = Side.None;
			LiveDisconnectedPostWizardShowSide.Side = Side.None;

			foreach (Side side in new SideHelper(State.SupportedSide).SingleSideIterator.Reverse())
			{
				if (!State.FittingDataManager.GetInstrument(side).CanCommunicateWithLiveInstrument)
				{
					LiveDisconnectedPreWizardShowSide.Add(side);
				}
			}

			// The top-most view is passed through an as-cast, so a view that is not an
			// IFittingView arrives as null.
			RealTimePresentationMediator.RefreshPresentationRules((InspireController.Instance.TopMostView as IFittingView));
			// Sounds are set up on every Show and torn down in Hide.
			this.SpeechMappingSoundMediator.InitializeSpeechMappingSounds();

			// Attached last so the gestures made earlier in Show, including the one in
			// SetStarNormalMemory, do not mark the side as changed by the user.
			State.SideChanged += new EventHandler(State_SideChanged);
		}

		public override void Hide()
		{
			base.Hide();

			// Detached before the side is restored below, so restoring neither re-runs
			// SetStarNormalMemory nor sets _WasSideChangedByUser.
			State.SideChanged -= new EventHandler(State_SideChanged);

			State.FittingDataManager.GetInstrument(Side.Left).SameInstrumentConnectedChanged -= FittingInstrument_SameInstrumentConnectedChanged;
			State.FittingDataManager.GetInstrument(Side.Right).SameInstrumentConnectedChanged -= FittingInstrument_SameInstrumentConnectedChanged;

			if (_InputGaugeController != null)
			{
				_InputGaugeController.Dispose();
				_InputGaugeController = null;
			}

			// The TopPanelContent setter undecorates whichever panel was shown and clears the top
			// panel.
			TopPanelContent = TopPanelType.None;

			// Capture over time is stopped before real time itself stops.
			if (RealTimeCaptureManager.IsCaptureOverTimeActive)
				RealTimeCaptureManager.StopCaptureOverTime();
			StopRealTime();

			// Undoes the memory and adjustment changes while the wizard's memory is still current,
			// so the saved positions go back into the same memory.
			RestoreAfterSpeechMapping();

			this.SpeechMappingSoundMediator.UninitializeSpeechMappingSounds();

			// A side chosen by the user during the wizard is kept. Otherwise the pre-wizard side
			// is selected again by gesture.
			if (!_WasSideChangedByUser)
			{
				if (_SavedSide != State.CurrentSide)
				{
					switch (_SavedSide)
					{
						case Side.Binaural:
							Controller.Gesture_SelectBinauralSideButtonClicked();
							break;
						case Side.Left:
							Controller.Gesture_SelectLeftSideButtonClicked();
							break;
						case Side.Right:
							Controller.Gesture_SelectRightSideButtonClicked();
							break;
					}
				}
			}

			// The capture side then follows whatever side is current after the wizard.
			RealTimeCaptureManager.CaptureSide = State.CurrentSide;
		}

		/// <summary>
		/// Panels still held by a parent control are not disposed here, because WinForms disposes
		/// child controls with their parent. The references are cleared in both cases. The main
		/// graph and graph side-button decorators must exist, which the constructor guarantees.
		/// </summary>
		public override void Dispose()
		{
			if (_SpeakerCalibrationPanel != null && _SpeakerCalibrationPanel.Parent == null)
			{
				_SpeakerCalibrationPanel.Dispose();
			}
			_SpeakerCalibrationPanel = null;

			_MainGraphDecorator.UnDecorate();
			_MainGraphDecorator.Dispose();
			_MainGraphDecorator = null;

			_GraphsSideButtonDecorator.UnDecorate();
			_GraphsSideButtonDecorator.Dispose();
			_GraphsSideButtonDecorator = null;

			if (_GraphsPanel.Parent == null)
			{
				_GraphsPanel.Dispose();
			}
			_GraphsPanel = null;
			base.Dispose();
		}

		#endregion

		/// <summary>
		/// Stops media playback, switches to the star-normal memory, saves and overrides
		/// directionality and time constants, then sets the graph mode, axes, capture mode and
		/// pause state. Undo transaction recording is turned off from the next line until near the
		/// end, around the memory and adjustment changes.
		/// </summary>
		private void SetupForSpeechMapping()
		{
			MediaPlayerManager.Instance.Stop();

			GlobalFittingData.Instance.UndoMgr.IgnoreAllTransactions = true;
			
			// Runs before the memory guard is armed at the end of this method, so this switch
			// cannot make State_MemoryChanged throw.
			SetStarNormalMemory();

			State.MemoryChanged += new Zenrovio.Inspire.Framework.MVC.FittingModel.MemoryChangedEventHandler(State_MemoryChanged);

			// Must follow SetStarNormalMemory because it reads and writes adjustments in
			// State.CurrentMemoryIndex.
			SetMicAndTimeConstants();

			Controller.GraphDisplayModeMediator.SwitchToRealEarResponse();

			// Y range comes from the auto-center strategy restricted to the soft, average and loud
			// curves the adapters have checked.
			AutoCenterStrategyBase ac = State.CalculateAutoCenterStrategy<ModelOutputCurves>();
			AutoCenterResponseVisibilityCriteria crit = new AutoCenterResponseVisibilityCriteria(SoftAdapter.Checked, AverageAdapter.Checked, LoudAdapter.Checked, false);
			ac.ApplyCriteriaRules(crit);

			// Only taking-part sides get the display-mode title and auto-centered Y range.
			foreach (Side side in this.InputSupportedSideHelper.SingleSideIterator.Reverse())
			{
				GraphControl graph = GetGraph(side);
				graph.YAxis.Label.Value=Controller.GraphDisplayModeMediator.GetGraphDisplayModeTitle(side);
				graph.YAxis.Label.Value = Controller.GraphDisplayModeMediator.GetGraphDisplayModeTitle(side);
				graph.YAxis.Min = ac.YAxisMin;
				graph.YAxis.Max = ac.YAxisMax;
			}

			_SavedDataCaptureMode = RealTimeCaptureManager.DataCaptureMode;
			// Forced while the wizard is shown. The earlier mode is restored in
			// RestoreAfterSpeechMapping.
			RealTimeCaptureManager.DataCaptureMode = RealTimeDataType.OmniBeforeFR;

			_SavedRealTimePaused = RealTimePresentationMediator.RealTimeViewPaused;
			// Real-time view is unpaused for the wizard. The saved pause state comes back on Hide.
			RealTimePresentationMediator.RealTimeViewPaused = false;

			GlobalFittingData.Instance.UndoMgr.IgnoreAllTransactions = false;

			// From here on, any memory change to a different index throws in State_MemoryChanged
			// until RestoreAfterSpeechMapping resets this.
			_memoryIndexUsedForSpeechMapping = State.CurrentMemoryIndex;
		}

		private void AutoCenterStrategyHandler_AutoCenterChanged(object sender, AutoCenterChangedEventArgs e)
		{
			e.AutoCenterStrategyBase.ApplyCriteriaRules(new AutoCenterResponseVisibilityCriteria(true, true, true, true));
		}

		/// <summary>
		/// Example: the session uses memory 2. A change to 3 throws, a change to 2 passes, and
		/// after restore, with the field at int.MinValue, nothing is checked.
		/// </summary>
		private void State_MemoryChanged(int memoryIndex, Side side)
		{
			if (memoryIndex != _memoryIndexUsedForSpeechMapping && _memoryIndexUsedForSpeechMapping != int.MinValue)
			{
				throw new Exception("Memory changed during speech mapping process -- This is not allowed.");
			}
		}

		/// <summary>
		/// Any side other than Right, including Binaural, returns the left instrument.
		/// </summary>
		private IAudiologyInstrument GetInstrument(Side side)
		{
			if (side == Side.Right)
			{
				return State.RightContext.Instrument;
			}
			else
			{
				return State.LeftContext.Instrument;
			}
		}

		/// <summary>
		/// Chooses the star-normal memory for the taking-part sides and makes it current. It is
		/// called from setup and again on every side change.
		/// </summary>
		private void SetStarNormalMemory()
		{
			// Only the first call per session records the memory to return to.
			if (_SavedCurrentMemoryIndex == -1)
			{
				_SavedCurrentMemoryIndex = State.CurrentMemoryIndex;
			}

			int memoryIndex = State.CurrentMemoryIndex;

			switch (InputSupportedSideHelper.Side)
			{
				case Side.Binaural:
					int leftMemory = State.LeftContext.Instrument.FindStarNormalMemoryIndex();
					int rightMemory = State.RightContext.Instrument.FindStarNormalMemoryIndex();
					// Different star-normal indices cannot be shown binaurally. Example: left 1,
					// right 3 and current side Binaural select the left side and use 1. The
					// binaural side buttons are then disabled on both decorators.
					if (leftMemory != rightMemory)
					{
						//memories are different, should only be in left or right sides
						switch (State.CurrentSide)
						{
							case Side.Binaural:
								Controller.Gesture_SelectLeftSideButtonClicked();
								memoryIndex = leftMemory;
								break;
							case Side.Right:
								memoryIndex = rightMemory;
								break;
							case Side.Left:
								memoryIndex = leftMemory;
								break;
						}

						CalibrationSideButtonDecorator.EnableSideButton(Side.Binaural, false);
						GraphsSideButtonDecorator.EnableSideButton(Side.Binaural, false);
					}
					else
					{
						// Both sides share the index here. When only one side is current, each
						// context is set directly so both ears are on the same memory.
						memoryIndex = leftMemory;
						if (State.CurrentSide != Side.Binaural)
						{
							State.LeftContext.SetCurrentMemory(memoryIndex);
							State.RightContext.SetCurrentMemory(memoryIndex);
						}
					}
					break;
				case Side.Right:
					memoryIndex = State.RightContext.Instrument.FindStarNormalMemoryIndex();
					break;
				case Side.Left:
					memoryIndex = State.LeftContext.Instrument.FindStarNormalMemoryIndex();
					break;
			}

			// State.SetCurrentMemory is called only when the index actually changes.
			if (memoryIndex != State.CurrentMemoryIndex)
			{
				State.SetCurrentMemory(memoryIndex);
			}
		}

		/// <summary>
		/// Removes a side whose instrument has the current memory visible but disabled. If both
		/// sides remain with different star-normal memories, only one side is kept.
		/// </summary>
		private void RemoveDisabledMemorySideAndIncompatibleStarNormalSide()
		{
			SideHelper sideHelper = new SideHelper(Side.Binaural);

			foreach (Side side in sideHelper.SingleSideIterator.Reverse())
			{
				var instrument = GetInstrument(side); 
				if (instrument != null && instrument.Memories.ContainsVisibleMemoryIndex(State.CurrentMemoryIndex) && !instrument.GetMemory(State.CurrentMemoryIndex).Enabled)
				{
					InputSupportedSideHelper.Remove(side);
				}
			}

			// Example: star-normal memories differ and the current side is Right, so the
			// complement, Left, is removed. With Binaural current, Right is removed and Left
			// stays.
			if (InputSupportedSideHelper.Side == Side.Binaural && State.LeftContext.Instrument.FindStarNormalMemoryIndex() != State.RightContext.Instrument.FindStarNormalMemoryIndex())
			{
				if (State.CurrentSide == Side.Binaural)
				{
					InputSupportedSideHelper.Remove(Side.Right);
				}
				else
				{
					SideHelper complementSideHelper = new SideHelper(Side.Binaural);
					InputSupportedSideHelper.Remove(complementSideHelper.GetComplement(State.CurrentSide));
				}
			}
		}

		/// <summary>
		/// Directionality is read per memory and is changed only when that memory is enabled. The
		/// time constants are read per instrument. Each original position is saved before it is
		/// overwritten.
		/// </summary>
		private void SetMicAndTimeConstants()
		{
			// Clears the inner dictionaries from any earlier session before new ones are stored.
			foreach (Dictionary<string, int> sideTimeConstants in _SavedTimeConstants.Values)
			{
				sideTimeConstants.Clear();
			}

			foreach (Side side in InputSupportedSideHelper.SingleSideIterator.Reverse())
			{
				IAudiologyInstrument instrument = GetInstrument(side);
				if (instrument != null && instrument.Memories.ContainsVisibleMemoryIndex(State.CurrentMemoryIndex))
				{
					IMemory memory = instrument.GetMemory(State.CurrentMemoryIndex);

					if (memory.Enabled)
					{
						IAdjustment directionality = memory.Adjustments["Directionality"];

						if (directionality != null)
						{
							// Directionality position 0 is used during capture, and the earlier
							// position is restored in RestoreAfterSpeechMapping.
							_SavedMicSettings[side] = ((IPositionAdjustment)directionality).Position;
							((IPositionAdjustment)directionality).Position = 0;
						}
					}

					// An entry is made for every side whose memory is visible, even a disabled
					// one. RestoreAfterSpeechMapping walks only these keys.
					_SavedTimeConstants[side] = new Dictionary<string, int>();

					foreach (string adjustmentName in _TimeConstantAdjustmentNames)
					{
						IAdjustment timeConstantAdjustment = instrument.Adjustments[adjustmentName];
						if (timeConstantAdjustment != null)
						{
							// Stores the original position under the adjustment name before
							// setting it to 1, so restore can look it up by the same name.
							_SavedTimeConstants[side].Add(adjustmentName, ((IPositionAdjustment)timeConstantAdjustment).Position);
							((IPositionAdjustment)timeConstantAdjustment).Position = 1;
						}
					}
				}
			}
		}

		/// <summary>
		/// Writes back the saved directionality and time constant positions, returns to the
		/// pre-wizard memory, and restores capture mode and pause state, with undo recording off as
		/// in setup.
		/// </summary>
		private void RestoreAfterSpeechMapping()
		{
			GlobalFittingData.Instance.UndoMgr.IgnoreAllTransactions = true;

			// Detached before the memory switch below, so returning to the saved memory does not
			// trip the guard.
			State.MemoryChanged -= new Zenrovio.Inspire.Framework.MVC.FittingModel.MemoryChangedEventHandler(State_MemoryChanged);

			// Only sides saved by SetMicAndTimeConstants are restored.
			foreach (Side side in _SavedTimeConstants.Keys)
			{
				IAudiologyInstrument instrument = GetInstrument(side);
				if (instrument != null && instrument.Memories.ContainsVisibleMemoryIndex(State.CurrentMemoryIndex))
				{
					IMemory memory = instrument.GetMemory(State.CurrentMemoryIndex);

					if (memory.Enabled)
					{
						IAdjustment directionality = memory.Adjustments["Directionality"];

						if (directionality != null)
						{
							((IPositionAdjustment)directionality).Position = _SavedMicSettings[side];
						}
					}

					foreach (string adjustmentName in _TimeConstantAdjustmentNames)
					{
						IAdjustment timeConstantAdjustment = instrument.Adjustments[adjustmentName];
						if (timeConstantAdjustment != null)
						{
							((IPositionAdjustment)timeConstantAdjustment).Position = _SavedTimeConstants[side][adjustmentName];
						}
					}
				}
			}

			// Clearing the keys keeps a later restore from touching sides that this session did
			// not change.
			_SavedTimeConstants.Clear();

			// Example: saved memory 0 and current memory 2 set memory 0. Then -1 lets the next
			// session save afresh.
			if (State.CurrentMemoryIndex != _SavedCurrentMemoryIndex)
			{
				State.SetCurrentMemory(_SavedCurrentMemoryIndex);
			}
			_SavedCurrentMemoryIndex = -1;

			// Capture mode and pause state return to the values saved in SetupForSpeechMapping.
			RealTimeCaptureManager.DataCaptureMode = _SavedDataCaptureMode;
			RealTimePresentationMediator.RealTimeViewPaused = _SavedRealTimePaused;

			GlobalFittingData.Instance.UndoMgr.IgnoreAllTransactions = false;

			// Disarms the memory guard until the next SetupForSpeechMapping.
			_memoryIndexUsedForSpeechMapping = int.MinValue;
		}

		#region Speech Mapping Wizard Control

		/// <summary>
		/// Returns null for an id never added. MoveToNode ignores null, so a jump to such a step
		/// does nothing.
		/// </summary>
		private LinkedListNode<ISpeechMappingWizardStep> GetWizardStepNode(SpeechMappingWizardSteps stepId)
		{
			if (_WizardStepMap.ContainsKey(stepId))
			{
				return _WizardStepMap[stepId];
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Appends to the Next/Previous order and indexes the node by StepId. Dictionary.Add throws
		/// on a duplicate StepId.
		/// </summary>
		private void AddWizardStep(ISpeechMappingWizardStep step)
		{
			LinkedListNode<ISpeechMappingWizardStep> wizardStep = new LinkedListNode<ISpeechMappingWizardStep>(step);
			_WizardOrder.AddLast(wizardStep);
			_WizardStepMap.Add(step.StepId, wizardStep);
		}

		/// <summary>
		/// Changes the side without it counting as a user change. The handler is detached around
		/// the gesture, so SetStarNormalMemory and _WasSideChangedByUser are not triggered. Side
		/// values other than the three listed only reattach the handler.
		/// </summary>
		internal void SelectSide(Side desiredSide)
		{
			if (desiredSide == State.CurrentSide)
			{
				return;
			}

			State.SideChanged -= new EventHandler(State_SideChanged);

			switch (desiredSide)
			{
				case Side.Binaural:
					Controller.Gesture_SelectBinauralSideButtonClicked();
					break;
				case Side.Left:
					Controller.Gesture_SelectLeftSideButtonClicked();
					break;
				case Side.Right:
					Controller.Gesture_SelectRightSideButtonClicked();
					break;
			}

			State.SideChanged += new EventHandler(State_SideChanged);
		}

		/// <summary>
		/// The first step is shown with no previous step, and no step is hidden first.
		/// </summary>
		public void StartWizard()
		{
			_CurrentWizardNode = _WizardOrder.First;
			_CurrentWizardNode.Value.Show(null);
		}

		#region Events

		/// <summary>
		/// Raised before the move, while the current node is still the step the user is leaving.
		/// </summary>
		internal event EventHandler NextButtonClickPreProcessing;

		private void PatientCalibrationButtonClick(object sender, EventArgs e)
		{
			// Lookup uses the current step's id. A step not in the map ignores the button.
			if (_PatientCalibrationStepMap.ContainsKey(_CurrentWizardNode.Value.StepId))
			{
				MoveToNode(GetWizardStepNode(_PatientCalibrationStepMap[_CurrentWizardNode.Value.StepId]));
			}
		}

		private void SoundCalibrationButton_Click(object sender, EventArgs e)
		{
			// Runs the sound calibration tool. The wizard advances only if the system counts as
			// calibrated afterwards, so a failed calibration stays on this step.
			new MenuItem_Tools_SoundCalibration().Action();

			if (SoundCalibrationState.WasSystemCalibrated())
			{
				MoveToNode(_CurrentWizardNode.Next);
			}
		}

		private void RetryButtonClick(object sender, EventArgs e)
		{
			if (!_RetryStepMap.ContainsKey(_CurrentWizardNode.Value.StepId))
			{
				return;
			}
			
			MoveToNode(GetWizardStepNode(_RetryStepMap[_CurrentWizardNode.Value.StepId]));
		}

		/// <summary>
		/// The current step's Cancel always runs. The jump and sound cancellation happen only when
		/// the step has an entry in the cancel map.
		/// </summary>
		private void DoCancel()
		{
			_CurrentWizardNode.Value.Cancel();
			if (!_CancelStepMap.ContainsKey(_CurrentWizardNode.Value.StepId))
			{
				return;
			}

			MoveToNode(GetWizardStepNode(_CancelStepMap[_CurrentWizardNode.Value.StepId]));
			// Sounds are cancelled after the new step has been shown.
			CancelSounds();
		}

		private void CancelButton_Click(object sender, EventArgs e)
		{
			DoCancel();
		}

		/// <summary>
		/// Always returns to PreSpeechCapture, whatever the current step.
		/// </summary>
		private void RecaptureButton_Click(object sender, EventArgs e)
		{
			MoveToNode(GetWizardStepNode(SpeechMappingWizardSteps.PreSpeechCapture));
		}

		private void CloseButton_Click(object sender, EventArgs e)
		{
			// The step is hidden with no next step before listeners of CloseRequest act.
			_CurrentWizardNode.Value.Hide(null);
			OnCloseRequest();
		}

		private void PreviousButton_Click(object sender, EventArgs e)
		{
			MoveToNode(_CurrentWizardNode.Previous);
		}

		private void NextButton_Click(object sender, EventArgs e)
		{
			if (NextButtonClickPreProcessing != null)
			{
				NextButtonClickPreProcessing(this, EventArgs.Empty);
			}

			// On the last node Next is null, so MoveToNode leaves the wizard where it is.
			MoveToNode(_CurrentWizardNode.Next);
		}

		private void State_SideChanged(object sender, EventArgs e)
		{
			// A new side may mean a different star-normal memory, so the memory is chosen again
			// before the change is recorded as the user's.
			SetStarNormalMemory();

			_WasSideChangedByUser = true;
		}

		#endregion

		#region Internal Properties

		internal IManipulateSpeechMappingWizardControls IManipulateWizardControls
		{ get { return _IManipulateWizardControls; } }

		internal RealTimeCaptureManager RealTimeCaptureManager
		{ get { return State.FittingDataManager.RealTimeCaptureManager; } }

		internal SpeechMappingSideButtonDecorator CalibrationSideButtonDecorator
		{ get { return _CalibrationSideButtonDecorator; } }

		internal SpeechMappingSideButtonDecorator GraphsSideButtonDecorator
		{ get { return _GraphsSideButtonDecorator; } }

		internal SpeechMappingDisplaySoftAdapter SoftAdapter
		{ get { return _SoftAdapter; } }

		internal SpeechMappingDisplayAverageAdapter AverageAdapter
		{ get { return _AverageAdapter; } }

		internal SpeechMappingDisplayLoudAdapter LoudAdapter
		{ get { return _LoudAdapter; } }

		/// <summary>
		/// Created on first use and shared by both graph decorators along with the three display
		/// adapters.
		/// </summary>
		private SpeechMappingTargetCurveVisibilityHandler TargetCurveVisibilityHandler
		{
			get
			{
				if (_TargetCurveVisibilityHandler == null)
				{
					_TargetCurveVisibilityHandler = new SpeechMappingTargetCurveVisibilityHandler(SoftAdapter, AverageAdapter, LoudAdapter);
				}
				return _TargetCurveVisibilityHandler;
			}
		}

		private SpeechMappingAudiogramCurvesVisibilityHandler AudiogramCurvesVisibilityHandler
		{
			get
			{
				if (_AudiogramCurvesVisibilityHandler == null)
				{
					_AudiogramCurvesVisibilityHandler = new SpeechMappingAudiogramCurvesVisibilityHandler();
				}
				return _AudiogramCurvesVisibilityHandler;
			}
		}

		#endregion

		#region Internal Property Events

		public event EventHandler CloseRequest;

		#endregion

		#endregion

		#region SpeakerCalibrationPanel

		private SpeechMappingSpeakerCalibrationPanel SpeakerCalibrationPanel
		{ get { return _SpeakerCalibrationPanel; } }

		/// <summary>
		/// Forwards to the panel, which exists from the constructor until Dispose.
		/// </summary>
		internal SpeechMappingSpeakerCalibrationPanel.SpeakerType SpeakerCalibrationPanelAnimation
		{ set { SpeakerCalibrationPanel.SetSpeaker(value); } }

		internal bool IsSpeakerCalibrationAnimated
		{ set { SpeakerCalibrationPanel.Animate(value); } }

		#endregion

		#region GraphsPanel

		private DoubleBufferedPanel GraphsPanel
		{ get { return _GraphsPanel; } }

		/// <summary>
		/// Created and styled on first use, then reused for every Text top panel.
		/// </summary>
		internal AntiAliasLabel TopPanelLabel
		{
			get
			{
				if (_TopPanelLabel == null)
				{
					_TopPanelLabel = new AntiAliasLabel();
					_TopPanelLabel.Font = FontTheme.GetFont(ThemeFont.P3);
					_TopPanelLabel.ForeColor = ColorTheme.GetColor(ThemeColor.Text16);
					_TopPanelLabel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
					_TopPanelLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
				}
				return _TopPanelLabel;
			}
		}
		private LegacyMainGraphDecorator MainGraphDecorator
		{ get { return _MainGraphDecorator; } }

		private GraphControl LeftGraph
		{ get { return MainGraphDecorator.LeftGraph; } }

		private GraphControl RightGraph
		{ get { return MainGraphDecorator.RightGraph; } }

		/// <summary>
		/// Any side other than Left gives the right decorator.
		/// </summary>
		private SpeechMappingGraphDecorator GetSpeechMappingGraphDecorator(Side side)
		{
			if (side == Side.Left)
			{
				return LeftSpeechMappingGraphDecorator;
			}
			else
			{
				return RightSpeechMappingGraphDecorator;
			}
		}

		/// <summary>
		/// Needs MainGraphDecorator, because RightGraph reads its graph. It is only reached after
		/// CreateGraphsPanel has run.
		/// </summary>
		private SpeechMappingGraphDecorator RightSpeechMappingGraphDecorator
		{
			get
			{
				if (_RightSpeechMappingGraphDecorator == null)
				{
					_RightSpeechMappingGraphDecorator = new SpeechMappingGraphDecorator(Controller.RightGraphingData, Side.Right, RightGraph, TargetCurveVisibilityHandler, AudiogramCurvesVisibilityHandler);
				}
				return _RightSpeechMappingGraphDecorator;
			}
		}

		private SpeechMappingGraphDecorator LeftSpeechMappingGraphDecorator
		{
			get
			{
				if (_LeftSpeechMappingGraphDecorator == null)
				{
					_LeftSpeechMappingGraphDecorator = new SpeechMappingGraphDecorator(Controller.LeftGraphingData, Side.Left, LeftGraph, TargetCurveVisibilityHandler, AudiogramCurvesVisibilityHandler);
				}
				return _LeftSpeechMappingGraphDecorator;
			}
		}

		internal SideHelper InputSupportedSideHelper
		{ get { return _InputSupportedSideHelper; } }

		internal int AverageInputLevel
		{ get { return _averageInputLevel; } }

		/// <summary>
		/// Created on first use, which is during construction through
		/// CreateSpeakerCalibrationPanel. It uses _averageInputLevel, so that field must be set
		/// before.
		/// </summary>
		internal SpeechMappingSoundMediator SpeechMappingSoundMediator
		{
			get 
			{
				if (_SpeechMappingSoundMediator == null)
				{
					_SpeechMappingSoundMediator = new SpeechMappingSoundMediator(State.FittingDataManager.RealTimeManager, Controller, _averageInputLevel);
					_SpeechMappingSoundMediator.InitializeSpeechMappingSounds();
				}
				return _SpeechMappingSoundMediator;
			
			}
		}

		#endregion

		#region RealTimePresentationMediator

		private RealTimePresentationMediator RealTimePresentationMediator
		{ get { return Controller.RealTimePresentationMediator; } }

		#endregion

		#region LiveInstrument Connection

		internal SideHelper LiveDisconnectedPreWizardShowSide
		{ get { return _LiveDisconnectedPreWizardShowSide; } }

		internal SideHelper LiveDisconnectedPostWizardShowSide
		{ get { return _LiveDisconnectedPostWizardShowSide; } }

		#endregion

		#region Helper Functions

		private void MoveToNode(SpeechMappingWizardSteps stepId)
		{
			MoveToNode(GetWizardStepNode(stepId));
		}

		/// <summary>
		/// Order of the handover: the old step is hidden knowing the new one, and the new step is
		/// shown knowing the old one. Only then does the current node change and the step name get
		/// tracked. A null node changes nothing.
		/// </summary>
		private void MoveToNode(LinkedListNode<ISpeechMappingWizardStep> newNode)
		{
			if (newNode != null)
			{
				_CurrentWizardNode.Value.Hide(newNode.Value);
				newNode.Value.Show(_CurrentWizardNode.Value);
				_CurrentWizardNode = newNode;

				TrackData.IntegratedSpeechMappingStep(_CurrentWizardNode.Value.StepId.ToString());
			}
		}

		/// <summary>
		/// The landing view is stored on the wizard controls before CloseRequest is raised, so
		/// listeners can read it.
		/// </summary>
		internal void CloseAndGoToView(FittingViewType viewType)
		{
			IManipulateWizardControls.UserSpecifiedLandingView = viewType;
			OnCloseRequest();
		}

		private void OnCloseRequest()
		{
			if (CloseRequest != null)
			{
				CloseRequest(this, EventArgs.Empty);
			}
		}

		#endregion

		#region Panel Creation

		#region Speaker Calibration Panel

		/// <summary>
		/// A front speaker position shows the center speaker, and any other position shows the
		/// right one. The side-button decorator wraps the panel's three side buttons.
		/// </summary>
		private void CreateSpeakerCalibrationPanel()
		{
			_SpeakerCalibrationPanel = new SpeechMappingSpeakerCalibrationPanel();
			if (SpeechMappingSoundMediator.SpeakerPosition == SpeakerPosition.Front)
			{
				_SpeakerCalibrationPanel.Initialize(SpeechMappingSpeakerCalibrationPanel.SpeakerType.Center);
			}
			else
			{
				_SpeakerCalibrationPanel.Initialize(SpeechMappingSpeakerCalibrationPanel.SpeakerType.Right);
			}
			_SpeakerCalibrationPanel.BackColor = System.Drawing.Color.Transparent;
			_SpeakerCalibrationPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			_CalibrationSideButtonDecorator = new SpeechMappingSideButtonDecorator(this, _SpeakerCalibrationPanel.RightButton, _SpeakerCalibrationPanel.BinauralButton, _SpeakerCalibrationPanel.LeftButton);
		}

		#endregion

		#region Graphs Panel (Legacy)

		/// <summary>
		/// Graph axes are set up only for the sides taking part at construction time. The
		/// side-button decorator wraps the main decorator's select buttons.
		/// </summary>
		private void CreateGraphsPanel()
		{
			_GraphsPanel = new DoubleBufferedPanel();
			_GraphsPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

			_MainGraphDecorator = new LegacyMainGraphDecorator(GraphsPanel, Controller, MainGraphDecorationMode.SpeechMappingWizardGraphs);
			_MainGraphDecorator.ResetDirector(this);

			foreach (Side side in this.InputSupportedSideHelper.SingleSideIterator.Reverse())
			{
				SetupGraph(side);
			}

			_GraphsSideButtonDecorator = new SpeechMappingSideButtonDecorator(this, MainGraphDecorator.RightSelectButton, MainGraphDecorator.BinauralSelectButton, MainGraphDecorator.LeftSelectButton);
		}

		/// <summary>
		/// Follows InputSupportedSideHelper, which Show may narrow after construction.
		/// </summary>
		public override bool ShowLeftSideGraph
		{ get { return InputSupportedSideHelper.IsSideIncluded(Side.Left); } }

		public override bool ShowRightSideGraph
		{ get { return InputSupportedSideHelper.IsSideIncluded(Side.Right); } }

		private GraphControl GetGraph(Side side)
		{
			if (side == Side.Left)
			{
				return LeftGraph;
			}
			else
			{
				return RightGraph;
			}
		}

		/// <summary>
		/// Locks a 1:1 aspect ratio and turns on horizontal grid lines.
		/// </summary>
		private void SetupGraph(Side side)
		{
			GraphControl Graph = GetGraph(side);

			MainGraphDecorator.SetXAxisGridLinesForGain(Graph.XAxis);
			Graph.LockAspectRatio = true;
			Graph.YAxis.GridLines.Visible = true;
			Graph.AspectRatio = 1d;
		}

		#endregion

		#region RealTime

		/// <summary>
		/// The side flag is set before starting. If the instrument cannot communicate, nothing
		/// starts, the flag still stays true, and later calls for that side return at once.
		/// </summary>
		internal void StartRealTime(Side side)
		{
			if (GetStartedRealTimeForSide(side))
			{
				return;
			}
			else
			{
				SetStartedRealTimeForSide(side, true);
				StartOrStopRealTime(side, true);
			}
		}

		/// <summary>
		/// Only Right and Left have entries, and any other side throws.
		/// </summary>
		private bool GetStartedRealTimeForSide(Side side)
		{
			if (side != Side.Right && side != Side.Left) throw new Exception("GetStartedRealTimeForSide is only valid for right and left sides");
			return _realTimeStartedPerSide[side];
		}

		private void SetStartedRealTimeForSide(Side side, bool started)
		{
			if (side != Side.Right && side != Side.Left) throw new Exception("SetStartedRealTimeForSide is only valid for right and left sides");
			_realTimeStartedPerSide[side] = started;
		}

		/// <summary>
		/// Starts each single side of the current side that can communicate. The flag blocks repeat
		/// starts until StopRealTime.
		/// </summary>
		internal void StartRealTime()
		{
			if (startedRealTime)
			{
				return;
			}
			else
			{
				startedRealTime = true;
				StartOrStopRealTime(true);
			}
		}

		/// <summary>
		/// Does nothing unless real time was started through either path. It clears both side
		/// flags, stops each single side of the current side, and records the wizard as finished.
		/// </summary>
		internal void StopRealTime()
		{
			if (startedRealTime)
			{
				startedRealTime = false;
				SetStartedRealTimeForSide(Side.Right, false);
				SetStartedRealTimeForSide(Side.Left, false);
				StartOrStopRealTime(false);

				TrackData.WizardFinished("Integrated Speech Mapping");
			}
		}

		/// <summary>
		/// Starting needs a live instrument on that side. Stopping is sent to each side of the
		/// current side regardless.
		/// </summary>
		private void StartOrStopRealTime(bool start)
		{
			SideHelper sideHelper = new SideHelper(State.CurrentSide);
			foreach (Side side in sideHelper.SingleSideIterator.Reverse())
			{
				if (start)
				{
					if (State.FittingDataManager.GetInstrument(side).CanCommunicateWithLiveInstrument)
					{
						State.FittingDataManager.RealTimeManager.StartRealTimeForFitting(side);
						startedRealTime = true;
					}
				}
				else
				{
					State.FittingDataManager.RealTimeManager.StopRealTimeForFitting(side);
				}
			}
		}

		private void StartOrStopRealTime(Side singleSide, bool start)
		{
			if (start)
			{
				if (State.FittingDataManager.GetInstrument(singleSide).CanCommunicateWithLiveInstrument)
				{
					State.FittingDataManager.RealTimeManager.StartRealTimeForFitting(singleSide);
					startedRealTime = true;
				}
			}
			else
			{
				State.FittingDataManager.RealTimeManager.StopRealTimeForFitting(singleSide);
			}
		}

		/// <summary>
		/// Real-time overlays are applied only to the graphs of the current side, one or both.
		/// </summary>
		public void DecorateRealTime()
		{
			SideHelper sideHelper = new SideHelper(State.CurrentSide);
			foreach (Side side in sideHelper.SingleSideIterator.Reverse())
			{
				GetSpeechMappingGraphDecorator(side).DecorateRealTime();
			}
		}

		public void UnDecorateRealTime()
		{
			SideHelper sideHelper = new SideHelper(State.CurrentSide);
			foreach (Side side in sideHelper.SingleSideIterator.Reverse())
			{
				GetSpeechMappingGraphDecorator(side).UnDecorateRealTime();
			}
		}

		public void DecorateRealTimeCapture()
		{
			DecorateRealTimeCapture(State.CurrentSide);
		}

		/// <summary>
		/// Example: Binaural decorates the left and right graphs, while Left decorates only the
		/// left graph.
		/// </summary>
		public void DecorateRealTimeCapture(Side side)
		{
			SideHelper sideHelper = new SideHelper(side);
			foreach (Side s in sideHelper.SingleSideIterator.Reverse())
			{
				GetSpeechMappingGraphDecorator(s).DecorateRealTimeCapture();
			}
		}

		public void UnDecorateRealTimeCapture()
		{
			UnDecorateRealTimeCapture(State.CurrentSide);
		}

		public void UnDecorateRealTimeCapture(Side side)
		{
			SideHelper sideHelper = new SideHelper(side);
			foreach (Side s in sideHelper.SingleSideIterator.Reverse())
			{
				GetSpeechMappingGraphDecorator(s).UnDecorateRealTimeCapture();
			}
		}

		#endregion

		#endregion

		/// <summary>
		/// Throws when the current side is not included in the taking-part sides, so callers never
		/// get a side the wizard did not prepare.
		/// </summary>
		internal SideHelper GetCurrentSide()
		{
			VerifyCurrentSideAgainstInputSupportedSide();

			SideHelper sideHelper = new SideHelper(State.CurrentSide);
			return sideHelper;
		}

		private void VerifyCurrentSideAgainstInputSupportedSide()
		{
			if (!InputSupportedSideHelper.IsSideIncluded(State.CurrentSide))
			{
				throw new Exception(string.Format(CultureInfo.InvariantCulture, "InputSupportedSide: {0} is not compatible with the CurrentSide: {1}", InputSupportedSideHelper.Side, State.CurrentSide));
			}
		}

		/// <summary>
		/// Checks connection state now, unlike the pre-show and post-show helpers, which hold
		/// earlier snapshots.
		/// </summary>
		internal SideHelper GetLiveDisconnectedSide()
		{
			SideHelper returnSide = new SideHelper();
			foreach (Side side in InputSupportedSideHelper.SingleSideIterator.Reverse())
			{
				if(!State.FittingDataManager.GetInstrument(side).CanCommunicateWithLiveInstrument)
				{
					returnSide.Add(side);
				}
			}
			return returnSide;
		}

		/// <summary>
		/// Setting the same value does nothing. Otherwise the old panel is undecorated before the
		/// new one is set into the top panel and decorated.
		/// </summary>
		internal TopPanelType TopPanelContent
		{
			get
			{
				return _TopPanelContent;
			}
			set
			{
				if (_TopPanelContent != value)
				{
					switch (_TopPanelContent)
					{
						case TopPanelType.Calibration:
							_CalibrationSideButtonDecorator.UnDecorate();
							break;
						case TopPanelType.Graphs:
							// Undecorates every taking-part side, because the side may have
							// changed since the graphs were decorated for the current side.
							_GraphsSideButtonDecorator.UnDecorate();
							foreach (Side side in InputSupportedSideHelper.SingleSideIterator.Reverse())
							{
								GetSpeechMappingGraphDecorator(side).UnDecorate(true);
							}
							_MainGraphDecorator.UnDecorate();
							break;
					}
					switch (value)
					{
						case TopPanelType.None:
							IManipulateWizardControls.SetTopPanelContents(null);
							break;
						case TopPanelType.Calibration:
							IManipulateWizardControls.SetTopPanelContents(SpeakerCalibrationPanel);
							_CalibrationSideButtonDecorator.Decorate();
							break;
						case TopPanelType.Graphs:
							IManipulateWizardControls.SetTopPanelContents(GraphsPanel);
							_MainGraphDecorator.Decorate();
							_GraphsSideButtonDecorator.Decorate();
							// Only the current side's graphs get speech-mapping decoration.
							foreach (Side side in new SideHelper(State.CurrentSide).SingleSideIterator.Reverse())
							{
								GetSpeechMappingGraphDecorator(side).Decorate(true);
							}
							break;
						case TopPanelType.Text:
							IManipulateWizardControls.SetTopPanelContents(TopPanelLabel);
							break;
					}
					_TopPanelContent = value;
				}
			}
		}

		/// <summary>
		/// Starts as None, the enum's first value, so the first change to any panel finds nothing
		/// to undecorate.
		/// </summary>
		private SpeechMappingWizardDirector.TopPanelType _TopPanelContent;
		internal enum TopPanelType
		{
			None,
			Calibration,
			Graphs,
			Text
		}
	}
}
