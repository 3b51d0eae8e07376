/*
 * Runs the in-situ audiometry screen inside the shared fitting view. It builds a bottom panel of
 * controls, and for each usable side an InSituAudiometerManager with graph decorators. Show saves
 * everything it changes: the active side, each side's memory and mute state, the graph axes and
 * the vertical scroll settings. It then forces a monaural side and subscribes to events. Hide
 * undoes this in reverse and restores the saved values. Button handlers forward to the manager
 * chosen by State.CurrentSide, and manager events come back to set which buttons are enabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Zenrovio.Graphing.GraphControl;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Controls.General.WPF.BinauralConfirmationDialog;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Shared.Controls.Widgets;

using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Fitting.Communications;
using Zenrovio.Hia.Fitting.Reports;
using GraphicButton = Zenrovio.Shared.Controls.Widgets.GraphicButton;

namespace Zenrovio.Inspire.Main.Directors
{
    /// <summary>
    /// Director for the audiometry screen. Both side directors are separate instances that report
    /// to this one director, so left and right share one bottom panel and one set of handlers.
    /// </summary>
    public class FittingAudiometerFormDirector : FittingMainDirector
    {
        /// <summary>
        /// Child container built in the constructor from a DataContextServiceProvider over State;
        /// InitializeDirector resolves the current-side provider from it.
        /// </summary>
        private CompositionContainer _container;
        /// <summary>
        /// Resolved once per initialization and passed to each new InSituAudiometerManager, so both
        /// managers read the current side from the same source.
        /// </summary>
        private ICurrentSideProvider _currentSideProvider;

        /// <summary>
        /// Outer host of the whole bottom layout. It is added to ControlPanel and registered in
        /// DirectedControls, which is how FittingDataManager_BinauralInstrumentChanged finds it
        /// again and removes it.
        /// </summary>
        private Panel _mainBottomPanel;
        /// <summary>
        /// Three columns: left (counsel and overlay check boxes), middle (arrows, tone button,
        /// pulsed box) and right (best fit, targets, curve mode, reset).
        /// </summary>
        private DoubleBufferedTableLayoutPanel _bottomLayoutPanel;
        private DoubleBufferedTableLayoutPanel _leftLayoutPanel;
        private DoubleBufferedTableLayoutPanel _commonSoundsAndSpeechBananaCheckBoxesLayoutPanel;
        private DoubleBufferedTableLayoutPanel _middleLayoutPanel;
        private DoubleBufferedTableLayoutPanel _rightLayoutPanel;
        private DoubleBufferedTableLayoutPanel _bestFitAndTargetButtonsLayoutPanel;
        private DoubleBufferedTableLayoutPanel _thresholdRadioButtonLayoutPanel;

        /// <summary>
        /// When Active on a non-simulated side, the audiometry controls and the graph are disabled
        /// through RefreshControlsAffectedByCounselButton, and
        /// UpdateTonePresentationButtonEnabledState keeps the tone button off.
        /// </summary>
        private GraphicToggleButton _counselGraphicToggleButton;
        private AntiAliasCheckBox _displayCommonSoundsCheckBox;
        private AntiAliasCheckBox _displaySpeechBananaCheckBox;
        private GraphicButton _levelArrowGraphicButtonDown;
        private GraphicButton _levelArrowGraphicButtonUp;
        private GraphicButton _frequencyArrowGraphicButtonLeft;
        private GraphicButton _frequencyArrowGraphicButtonRight;
        /// <summary>
        /// Pressing starts a tone and releasing stops it, but never sooner than the 250 ms
        /// short-tone timer allows; it stays disabled until the instrument-ready listener or a
        /// tone-finished event re-enables it.
        /// </summary>
        private GraphicButton _presentToneGraphicButton;
        private AntiAliasCheckBox _checkBoxPulsed;
        private RoundButton _roundedButtonBestFit;
        private RoundButton _roundedButtonUpdateTargets;
        private AntiAliasRadioButton _thresholdRadioButton;
        private AntiAliasRadioButton _uclRadioButton;
        private RoundButton _roundedButtonReset;

        /// <summary>
        /// Created on a press when none is pending and disposed inside its own tick, so at most one
        /// timer exists at a time.
        /// </summary>
        private Timer _shortToneTimer;

        /// <summary>
        /// The two halves of the minimum-tone rule: the timer tick sets _hasMinTimePassed and
        /// mouse-up sets _hasUserStoppedTone; whichever of the two happens second is the one that
        /// stops the tone.
        /// </summary>
        private bool _hasMinTimePassed, _hasUserStoppedTone;

        private const int VERTICAL_SPACE = 5; // Vertical spacing value when laying out the controls on the audiometry view's panel.
        private const int HORIZONTAL_SPACE = 15; // Horizontal spacing value when laying out the controls on the audiometry view's panel.

        /// <summary>
        /// One manager per side. It stays null for a side whose context is invalid, whose
        /// instrument is missing, or whose definition lacks FittingRange while the app is in full
        /// mode.
        /// </summary>
        private InSituAudiometerManager _inSituAudiometerLeftManager;
        private InSituAudiometerManager _inSituAudiometerRightManager;
        /// <summary>
        /// Interactive audiogram decorators bound to each side's manager. A fresh one replaces the
        /// old one, after undecorating it, on every InitializeDirector pass.
        /// </summary>
        private InSituInteractiveGraphDecorator _audiometerLeftAudiogramDecorator;
        private InSituInteractiveGraphDecorator _audiometerRightAudiogramDecorator;
        /// <summary>
        /// Overlay decorators are created only when null, so they survive re-initialization; the
        /// check boxes decorate or undecorate them.
        /// </summary>
        private SpeechBananaGraphDecorator _speechBananaRightDecorator;
        private SpeechBananaGraphDecorator _speechBananaLeftDecorator;
        private CommonSoundIconsGraphDecorator _commonSoundsRightDecorator;
        private CommonSoundIconsGraphDecorator _commonSoundsLeftDecorator;
        
        /// <summary>
        /// Disabled when counsel becomes active and set back to enabled when it is released.
        /// </summary>
        private Control[] _controlsAffectedByCounselButton;
        /// <summary>
        /// Disabled with counsel, but not blindly re-enabled: when counsel is released their state
        /// is recomputed by the arrow, pulsed and best-fit refresh methods, and the tone button is
        /// recomputed by its own updater.
        /// </summary>
        private Control[] _dataObjectControlsAffectedByCounselButton;
        /// <summary>
        /// Reset to false in Show; while it is true, Hide does not switch back to the side that was
        /// active on entry.
        /// </summary>
        private bool _dirtyFocus;

        /// <summary>
        /// Keeps the binaural instrument-changed handlers from being attached more than once across
        /// repeated Show calls; Dispose clears it when it detaches them.
        /// </summary>
        private bool _listeningForBinauralInstrumentChanged;
        /// <summary>
        /// Rebuilt on every Show for the side current at that moment; its callback ignores the side
        /// it reports and just re-evaluates the tone button.
        /// </summary>
        private InstrumentIsReadyListener _instrumentIsReadyListener;

        #region cached memory
        /// <summary>
        /// Side selected before Show forced a monaural side; Hide reselects it and then resets this
        /// to None.
        /// </summary>
        Side _sideThatWasActiveUponEnteringAudiometer = Side.None;
        /// <summary>
        /// Per side, a list holding the graph's YAxis at index 0 and XAxis at index 1, captured in
        /// Show and consumed and cleared in Hide.
        /// </summary>
        Dictionary<Side, ArrayList> _cachedAxes = new Dictionary<Side, ArrayList>(4);
        /// <summary>
        /// Memory index restored in Hide after Show switched the side to its star normal memory;
        /// reset to 0 afterwards.
        /// </summary>
        int _rightSideMemoryThatWasActiveUponEnteringAudiometer;
        int _leftSideMemoryThatWasActiveUponEnteringAudiometer;
        /// <summary>
        /// Mute state before Show forced mute on, written back in Hide for each supported side.
        /// </summary>
        bool _rightSideMutedUponEnteringAudiometer;
        bool _leftSideMutedUponEnteringAudiometer;
        /// <summary>
        /// Snapshot of the vertical scroll decorator taken before Show overrides its ceiling, floor
        /// and span; Hide restores it.
        /// </summary>
        VerticalGraphScrollingDecoratorRestorePoint _verticalGraphScrollingDecoratorRestorePoint;
        public FittingAudiometerFormDirector(InspireFittingController controller)
            : base(controller)
        {
            // Left and Right will be going to the same place on the main Fitting View.
            LeftDirector = new FittingAudiometerFormDirectorSideBase(this);
            RightDirector = new FittingAudiometerFormDirectorSideBase(this);
            // The service provider wraps the shared State, so view models resolved from the child
            // container see the same fitting state as this director.
            DataContextServiceProvider serviceProvider = new DataContextServiceProvider(State);
            _container = _Controller.CreateFittingChildContainer(serviceProvider);
        }
        #endregion

        #region FittingMainDirector overrides
        /// <summary>
        /// Order matters: side locking, initialization, caching of axes, memories and mutes all
        /// happen before anything is changed, and base.Show runs last, once the graphs and controls
        /// are ready.
        /// </summary>
        public override void Show()
        {
            // Paired with the decrement in Hide; the two must stay balanced, which is why Hide
            // returns early before decrementing when the screen is not showing.
            CustomWindowModalStateManager.Instance.IncrementIncompatibleWindowCount();

            LegacyMainGraphDecorator.HideDirectionalIndicator();

            // Subscribed only once per director lifetime; Dispose detaches both handlers.
            if (!_listeningForBinauralInstrumentChanged)
            {
                _listeningForBinauralInstrumentChanged = true;
                State.FittingDataManager.RightInstrumentChanged += FittingDataManager_BinauralInstrumentChanged;
                State.FittingDataManager.LeftInstrumentChanged += FittingDataManager_BinauralInstrumentChanged;
            }

            // Released again in Hide, so the side chosen below is not changed by an instrument
            // connecting while this screen is up.
            State.LockCurrentSideOnInstrumentConnect = true;
            // On the first Show, and after a binaural instrument change clears _Initialized, this
            // builds the controls and per-side managers.
            if (!Initialized)
            {
                InitializeDirector();
            }

            // Captured before undecorating, so Hide can restore the earlier settings and decorate
            // again.
            _verticalGraphScrollingDecoratorRestorePoint = new VerticalGraphScrollingDecoratorRestorePoint(LegacyMainGraphDecorator.VerticalGraphScrollingDecorator);
            if (_verticalGraphScrollingDecoratorRestorePoint.WasVerticalGraphScrollingDecoratorDecoratedAtRestorePoint)
            {
                LegacyMainGraphDecorator.VerticalGraphScrollingDecorator.UnDecorate();
            }
            // Stores the axis objects currently on each graph, so Hide can put these same objects
            // back whatever this screen assigns to the graphs in the meantime.
            CacheAxes(Side.Right, LegacyMainGraphDecorator.RightGraph);
            CacheAxes(Side.Left, LegacyMainGraphDecorator.LeftGraph);

            #region disable the edit by frequency mode and resultant memories
            // Only valid contexts are touched. The current index is saved first, and then the
            // instrument's star normal memory is selected for the session.
            if (State.RightContext.IsValidContext)
            {
                _rightSideMemoryThatWasActiveUponEnteringAudiometer = State.RightContext.CurrentMemoryIndex;
                State.RightContext.SetCurrentMemory(State.RightContext.Instrument.FindStarNormalMemoryIndex());
            }
            if (State.LeftContext.IsValidContext)
            {
                _leftSideMemoryThatWasActiveUponEnteringAudiometer = State.LeftContext.CurrentMemoryIndex;
                State.LeftContext.SetCurrentMemory(State.LeftContext.Instrument.FindStarNormalMemoryIndex());
            }
            #endregion

            #region mute adjustments
            // For each side in SupportedSide, the current mute is saved, mute is forced on and the
            // external mute control is overridden off. For Side.None nothing is saved or changed.
            switch (State.SupportedSide)
            {
                case Side.Left:
                    _leftSideMutedUponEnteringAudiometer = LeftMuteSideManager.MuteActive;
                    LeftMuteSideManager.SetMuteState(true);
                    LeftMuteSideManager.SetExternalMuteEnabledOverride(false, true);
                    break;
                case Side.Right:
                    _rightSideMutedUponEnteringAudiometer = RightMuteSideManager.MuteActive;
                    RightMuteSideManager.SetMuteState(true);
                    RightMuteSideManager.SetExternalMuteEnabledOverride(false, true);
                    break;
                case Side.Binaural:
                    _leftSideMutedUponEnteringAudiometer = LeftMuteSideManager.MuteActive;
                    LeftMuteSideManager.SetMuteState(true);
                    LeftMuteSideManager.SetExternalMuteEnabledOverride(false, true);
                    _rightSideMutedUponEnteringAudiometer = RightMuteSideManager.MuteActive;
                    RightMuteSideManager.SetMuteState(true);
                    RightMuteSideManager.SetExternalMuteEnabledOverride(false, true);
                    break;
            }
            #endregion

            // Taken before the side switching below, so Hide can go back to the side the user had
            // before entering.
            _sideThatWasActiveUponEnteringAudiometer = State.CurrentSide;
            _dirtyFocus = false;

            // The normal fitting decorators come off both graphs before the audiometry decorators
            // are put on.
            LegacyMainGraphDecorator.LeftGraphDecorator.UnDecorate(true);
            LegacyMainGraphDecorator.RightGraphDecorator.UnDecorate(true);

            _MainGraphDecorator.SetBestFitTargetMatchVisible(false);
            State.ShowingMonauralOnlyScreen = true;
            _MainGraphDecorator.SetBinauralSelectEnabled(false);

            // A decorator exists only for a side that InitializeDirector could set up. It is drawn
            // in every case but only enabled when IsInSituAvailable allows it, for example not
            // when the side is an open ear without the HearingAidAcoustics feature.
            if (_audiometerLeftAudiogramDecorator != null)
            {
                _audiometerLeftAudiogramDecorator.Decorate(true);
                _audiometerLeftAudiogramDecorator.Enable(IsInSituAvailable(State.LeftContext), true);
            }
            if (_audiometerRightAudiogramDecorator != null)
            {
                _audiometerRightAudiogramDecorator.Decorate(true);
                _audiometerRightAudiogramDecorator.Enable(IsInSituAvailable(State.RightContext), true);
            }

            // Draws the gray background curve on each existing audiogram decorator.
            UpdateBackgroundAudiogram();

            // The correct one will actually display the curve.
            if (_inSituAudiometerLeftManager != null)
            {
                _inSituAudiometerLeftManager.AddEstimatedPointOnATLCurve();
            }
            if (_inSituAudiometerRightManager != null)
            {
                _inSituAudiometerRightManager.AddEstimatedPointOnATLCurve();
            }

            // Forces a monaural side. Binaural is resolved to a single side, and a monaural choice
            // that cannot show the view is swapped for the other side.
            switch (State.CurrentSide)
            {
                case Side.Binaural:
                    {
                        // Support better cros-only experience. Essentially if this device is a cros-only device
                        // and the user wants to select binaural on the audiometry screen we override the
                        // default selection to instead select the contralateral sides thereby not allowing
                        // binaural audiometry.
                        if (State.RightContext.Instrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.CrosOnly)
                        {
                            // The right side is checked for CROS-only first, so if both sides were
                            // CROS-only the right one would be selected.
                            Controller.Gesture_SelectRightSideButtonClicked();
                        }
                        else if (State.LeftContext.Instrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.CrosOnly)
                        {
                            Controller.Gesture_SelectLeftSideButtonClicked();
                        }
                        else
                        {
                            // Right side is preferred if both are available unless the right side is instead the open ear side.
                            bool fullAudiologyInAppMode = AppController.Instance.InspireIsInFullMode;
                            // Example: the right supports FittingRange but is an open ear, and the
                            // left supports it and is not an open ear, so the left is selected. If
                            // the right lacks FittingRange in full mode, the left is selected
                            // without checking the left.
                            if (State.RightContext.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.FittingRange) || !fullAudiologyInAppMode)
                            {
                                if (State.FittingDataManager.GetInstrument(Side.Right).AcousticPlumbingSideManager.IsOpenEar)
                                {
                                    if (State.LeftContext.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.FittingRange) || !fullAudiologyInAppMode)
                                    {
                                        if (!State.FittingDataManager.GetInstrument(Side.Left).AcousticPlumbingSideManager.IsOpenEar)
                                        {
                                            // The right instrument was the open ear side, even if the right is better supported the left is a better candidate for this feature.
                                            Controller.Gesture_SelectLeftSideButtonClicked();
                                        }
                                        // Both instruments are the open ear side, prefer the right.
                                        else
                                        {
                                            Controller.Gesture_SelectRightSideButtonClicked();
                                        }
                                    }
                                    else
                                    {
                                        Controller.Gesture_SelectRightSideButtonClicked();
                                    }
                                }
                                else
                                {
                                    Controller.Gesture_SelectRightSideButtonClicked();
                                }
                            }
                            else
                            {
                                Controller.Gesture_SelectLeftSideButtonClicked();
                            }
                        }
                        break;
                    }
                case Side.Right:
                    {
                        // Only when both sides are supported: the right is current but cannot show
                        // the view while the left can, so the left is selected instead.
                        if (State.SupportedSide == Side.Binaural &&
                            !IsInSituViewAvailable(State.RightContext) && IsInSituViewAvailable(State.LeftContext))
                        {
                            Controller.Gesture_SelectLeftSideButtonClicked();
                        }
                        break;
                    }
                case Side.Left:
                    {
                        // Mirror of the right-side case: the left is current but unusable and the
                        // right is usable, so the right is selected.
                        if (State.SupportedSide == Side.Binaural &&
                            !IsInSituViewAvailable(State.LeftContext) && IsInSituViewAvailable(State.RightContext))
                        {
                            Controller.Gesture_SelectRightSideButtonClicked();
                        }
                        break;
                    }
            }

            // Disable memory controls.
            if (State.RightContext.IsValidContext)
            {
                // Memory buttons are disabled and their enabled state is overridden off; Hide
                // reverses both calls with the opposite arguments.
                _MainGraphDecorator.SetEnableStateOfAllMemoryButtons(Side.Right, false);
                _MainGraphDecorator.SetOverrideEnabledStateOfAllMemoryButtons(Side.Right, false, true);
            }
            if (State.LeftContext.IsValidContext)
            {
                _MainGraphDecorator.SetEnableStateOfAllMemoryButtons(Side.Left, false);
                _MainGraphDecorator.SetOverrideEnabledStateOfAllMemoryButtons(Side.Left, false, true);
            }

            // From here on CurrentInSituAudiometerManager is used, which requires the side
            // selection above to have left a monaural side.
            DisableOppositeGraph();
            // Asks the current manager to raise its range event, which sets the arrow buttons
            // through UpdateArrowButtonsEnabledState.
            InitializeArrowButtonsEnabledState();
            _presentToneGraphicButton.Enabled = false; // Requires message from instrument to be enabled as to instrument state restrictions of playing tones.


            #region Register listener for instrument is ready

            // Each Show creates a new listener for the side current at this point.
            _instrumentIsReadyListener = new InstrumentIsReadyListener
                (
                    State.CurrentSide,
                    Controller.CommServices,
                    (side) =>
                    {
                        UpdateTonePresentationButtonEnabledState();
                    }
                );
            #endregion


            UpdatePulsedCheckboxStates();

            // Keeps the gray background curves in step with audiogram changes; the handler is
            // detached in Dispose.
            State.FittingDataManager.BackgroundInSituAudiogramChanged += FittingDataManager_BackgroundInSituAudiogramChanged;

            UpdateSimulatedLiveState();

            // Decorated again with fixed limits: floor -15 and ceiling 135 bound a 150-unit range,
            // YGridSpan is set to 120, and the range is not recalculated on mouse down.
            LegacyMainGraphDecorator.VerticalGraphScrollingDecorator.Decorate();
            LegacyMainGraphDecorator.VerticalGraphScrollingDecorator.IsYAxisScrollRangeUpdatedOnMouseDown = false;
            LegacyMainGraphDecorator.VerticalGraphScrollingDecorator.YAxisCeiling = 135;
            LegacyMainGraphDecorator.VerticalGraphScrollingDecorator.YAxisFloor = -15;
            LegacyMainGraphDecorator.VerticalGraphScrollingDecorator.YGridSpan = 120;

            // Enables ControlPanel according to the open-ear rule for the monaural side.
            EnforceSideRules();
            UpdateCounselButtonEnabledState();
            RefreshEnabledStates();
            UpdateSpeechBananaDisplay();
            UpdateCommonSoundsDisplay();

            // Attached only to the current side's manager; Hide detaches from both managers when
            // the side is binaural, or from the current one otherwise.
            CurrentInSituAudiometerManager.GetAudiometerManager().ToneFinished += AudiometerManager_ToneFinished;
            Controller.CommServices.GetInterface<IConnectionStatusServices>().InstrumentConnectionStatusChanged += CommunicationsMgr_InstrumentConnectionStatusChanged;

            // Both single sides get plumbing and reconnection handlers, whichever side is current.
            foreach (var side in new SideHelper(Side.Binaural).SingleSideIterator)
            {
                var fittingInstrument = State.FittingDataManager.GetInstrument(side);
                fittingInstrument.AcousticPlumbingSideManager.AcousticPlumbingItemChanged += AcousticPlumbingManager_AcousticPlumbingItemChanged;
                fittingInstrument.SameInstrumentConnectedChanged += FittingInstrument_SameInstrumentConnectedChanged;
            }

            // Base Show runs after all of the audiometry state is in place.
            base.Show();

            // Returns input focus to the active side's graph once everything is shown.
            CurrentInSituAudiometerManager.ForceFocusOnGraph();
        }

        /// <summary>
        /// Undoes Show. Painting is suspended while the axes, decorators and scroll settings are
        /// restored, and resumed at the end without an immediate repaint.
        /// </summary>
        public override void Hide()
        {
            // Nothing is restored while the view is being disposed.
            if (InspireView.IsDisposing)
            {
                return;
            }

            // Prevents a second Hide from decrementing the modal counter or restoring cached state
            // twice.
            if (!IsShowing)
            {
                return;
            }

            LegacyMainGraphDecorator.RightGraph.SuspendPainting();
            LegacyMainGraphDecorator.LeftGraph.SuspendPainting();

            CustomWindowModalStateManager.Instance.DecrementIncompatibleWindowCount();

            // The unsubscription must match the side the handler was attached to; with a binaural
            // side both managers are detached.
            if (State.CurrentSide == Side.Binaural)
            {
                GetInSituAudiometerManager(Side.Left).GetAudiometerManager().ToneFinished -= AudiometerManager_ToneFinished;
                GetInSituAudiometerManager(Side.Right).GetAudiometerManager().ToneFinished -= AudiometerManager_ToneFinished;
            }
            else
            {
                CurrentInSituAudiometerManager.GetAudiometerManager().ToneFinished -= AudiometerManager_ToneFinished;
            }
            Controller.CommServices.GetInterface<IConnectionStatusServices>().InstrumentConnectionStatusChanged -= CommunicationsMgr_InstrumentConnectionStatusChanged;

            foreach (var side in new SideHelper(Side.Binaural).SingleSideIterator)
            {
                var fittingInstrument = State.FittingDataManager.GetInstrument(side);
                fittingInstrument.AcousticPlumbingSideManager.AcousticPlumbingItemChanged -= AcousticPlumbingManager_AcousticPlumbingItemChanged;
                fittingInstrument.SameInstrumentConnectedChanged -= FittingInstrument_SameInstrumentConnectedChanged;
            }

            // Controls go back to their defaults for the next Show. Changing a Checked value
            // raises CheckedChanged, so unchecking the overlay boxes here also undecorates the
            // overlays.
            _counselGraphicToggleButton.Active = false;
            _thresholdRadioButton.Checked = true;
            _displayCommonSoundsCheckBox.Checked = false;
            _displaySpeechBananaCheckBox.Checked = false;
            
            // Removed before the axes are restored; it is decorated again below with the restore
            // point's settings.
            LegacyMainGraphDecorator.VerticalGraphScrollingDecorator.UnDecorate();
            State.LockCurrentSideOnInstrumentConnect = false;

            if (_audiometerLeftAudiogramDecorator != null)
            {
                _audiometerLeftAudiogramDecorator.UnDecorate(true);
            }
            if (_audiometerRightAudiogramDecorator != null)
            {
                _audiometerRightAudiogramDecorator.UnDecorate(true);
            }
            if (_speechBananaLeftDecorator != null)
            {
                _speechBananaLeftDecorator.UnDecorate(true);
            }
            if (_speechBananaRightDecorator != null)
            {
                _speechBananaRightDecorator.UnDecorate(true);
            }

            // Puts back the axis objects cached in Show and clears the cache, so the next Show
            // starts with empty lists.
            RestoreAxes(Side.Right, LegacyMainGraphDecorator.RightGraph);
            RestoreAxes(Side.Left, LegacyMainGraphDecorator.LeftGraph);
            _cachedAxes.Clear();
            // Restores the scroll settings that were captured before Show set the -15 to 135
            // limits.
            _verticalGraphScrollingDecoratorRestorePoint.Restore(LegacyMainGraphDecorator.VerticalGraphScrollingDecorator);
            LegacyMainGraphDecorator.VerticalGraphScrollingDecorator.Decorate();

            // Base Hide runs before the side is reselected and mutes and memories are restored.
            base.Hide();

            _MainGraphDecorator.RestoreBinauralSupportedSide();

            // The entry side is reselected only if the current side differs from it and
            // _dirtyFocus is false; Side.None falls through with no change.
            if (_sideThatWasActiveUponEnteringAudiometer != State.CurrentSide && !_dirtyFocus)
            {
                switch (_sideThatWasActiveUponEnteringAudiometer)
                {
                    case Side.Right:
                        {
                            Controller.Gesture_SelectRightSideButtonClicked();
                            break;
                        }
                    case Side.Left:
                        {
                            Controller.Gesture_SelectLeftSideButtonClicked();
                            break;
                        }
                    case Side.Binaural:
                        {
                            Controller.Gesture_SelectBinauralSideButtonClicked();
                            break;
                        }
                }
            }


            #region mute adjustments
            // The external mute override is released before the saved mute state is written, the
            // reverse of the order used in Show.
            switch (State.SupportedSide)
            {
                case Side.Left:
                    LeftMuteSideManager.SetExternalMuteEnabledOverride(true, false);
                    LeftMuteSideManager.SetMuteState(_leftSideMutedUponEnteringAudiometer);
                    break;
                case Side.Right:
                    RightMuteSideManager.SetExternalMuteEnabledOverride(true, false);
                    RightMuteSideManager.SetMuteState(_rightSideMutedUponEnteringAudiometer);
                    break;
                case Side.Binaural:
                    LeftMuteSideManager.SetExternalMuteEnabledOverride(true, false);
                    LeftMuteSideManager.SetMuteState(_leftSideMutedUponEnteringAudiometer);
                    RightMuteSideManager.SetExternalMuteEnabledOverride(true, false);
                    RightMuteSideManager.SetMuteState(_rightSideMutedUponEnteringAudiometer);
                    break;
            }
            #endregion


            #region enable the edit by frequency mode and resultant memories
            // The saved memory index is restored and the memory buttons are re-enabled with the
            // override cleared.
            if (State.RightContext.IsValidContext)
            {
                State.RightContext.SetCurrentMemory(_rightSideMemoryThatWasActiveUponEnteringAudiometer);
                // Enable memory controls.
                _MainGraphDecorator.SetEnableStateOfAllMemoryButtons(Side.Right, true);
                _MainGraphDecorator.SetOverrideEnabledStateOfAllMemoryButtons(Side.Right, true, false);
            }
            if (State.LeftContext.IsValidContext)
            {
                State.LeftContext.SetCurrentMemory(_leftSideMemoryThatWasActiveUponEnteringAudiometer);
                // Enable memory controls.
                _MainGraphDecorator.SetEnableStateOfAllMemoryButtons(Side.Left, true);
                _MainGraphDecorator.SetOverrideEnabledStateOfAllMemoryButtons(Side.Left, true, false);
            }
            #endregion

            _MainGraphDecorator.SetBestFitTargetMatchVisible(true);
            _MainGraphDecorator.SetBinauralSelectEnabled(true);
            State.ShowingMonauralOnlyScreen = false;
            // Clears the entry snapshot so a stale side or memory cannot be restored by a later
            // Hide.
            _sideThatWasActiveUponEnteringAudiometer = Side.None;
            _rightSideMemoryThatWasActiveUponEnteringAudiometer = 0;
            _leftSideMemoryThatWasActiveUponEnteringAudiometer = 0;

            LegacyMainGraphDecorator.RightGraph.ResumePainting(false);
            LegacyMainGraphDecorator.LeftGraph.ResumePainting(false);
        }

        /// <summary>
        /// Looks up the data context for the supported monaural side and marks its service provider
        /// active; if that side has no context, nothing happens.
        /// </summary>
        protected override void ActivateCurrentViewModel()
        {
            FittingScreenDirector.DataContextAndAssociatedServiceProvider dataContext = _DataContexts.GetValue(GetSupportedMonauralSide());
            if (dataContext == null)
            {
                return;
            }

            dataContext.ServiceProvider.IsActive = true;
        }

        /// <summary>
        /// Counterpart of ActivateCurrentViewModel: the same lookup, setting IsActive to false, and
        /// nothing happens when no context is found.
        /// </summary>
        protected override void DeActivateCurrentViewModel()
        {
            var dataContext = _DataContexts.GetValue(GetSupportedMonauralSide());
            if (dataContext == null)
            {
                return;
            }
            dataContext.ServiceProvider.IsActive = false;
        }

        /// <summary>
        /// Runs its body only while _Initialized is false. It builds new controls, then for each
        /// usable side a new manager and audiogram decorator, and creates overlay decorators only
        /// if they are missing.
        /// </summary>
        protected override void InitializeDirector()
        {
            if (!_Initialized)
            {
                InitializeControls();

                // Must come before the managers below, because each manager receives this
                // provider.
                _currentSideProvider = _container.GetExportedValue<ICurrentSideProvider>();

                // A side is set up only with a valid context, an instrument, and either
                // FittingRange support or non-full mode; otherwise its manager stays as it was.
                if (State.LeftContext.IsValidContext && State.FittingDataManager.GetInstrument(Side.Left).Instrument != null)
                {
                    if (State.FittingDataManager.GetInstrument(Side.Left).Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.FittingRange) || !AppController.Instance.InspireIsInFullMode)
                    {
                        // Handlers are detached from the old manager before it is replaced, so
                        // events from it can no longer reach this director.
                        if (_inSituAudiometerLeftManager != null)
                        {
                            _inSituAudiometerLeftManager.EvaluateRangeAndCurveExtentReached -= InSituAudiometerManager_EvaluateRangeAndCurveExtentReached;
                            _inSituAudiometerLeftManager.BestFitEnabledChanged -= InSituAudiometerManager_BestFitEnabledChanged;
                            _inSituAudiometerLeftManager.ChangeTargetsEnabledChanged -= InSituAudiometerManager_ChangeTargetsEnabledChanged;
                            _inSituAudiometerLeftManager.RefreshAudiogram -= InSituAudiometerManager_RefreshAudiogram;
                        }
                        _inSituAudiometerLeftManager = new InSituAudiometerManager(State.FittingDataManager, Side.Left, _currentSideProvider);
                        _inSituAudiometerLeftManager.EvaluateRangeAndCurveExtentReached += InSituAudiometerManager_EvaluateRangeAndCurveExtentReached;
                        _inSituAudiometerLeftManager.BestFitEnabledChanged += InSituAudiometerManager_BestFitEnabledChanged;
                        _inSituAudiometerLeftManager.ChangeTargetsEnabledChanged += InSituAudiometerManager_ChangeTargetsEnabledChanged;
                        _inSituAudiometerLeftManager.RefreshAudiogram += InSituAudiometerManager_RefreshAudiogram;

                        // The old decorator is taken off the graph before a new one is bound to
                        // the new manager.
                        if (_audiometerLeftAudiogramDecorator != null)
                        {
                            _audiometerLeftAudiogramDecorator.UnDecorate(true);
                        }
                        _audiometerLeftAudiogramDecorator = new InSituInteractiveGraphDecorator(Controller.LeftGraphingData, Side.Left, LegacyMainGraphDecorator.LeftGraph, _inSituAudiometerLeftManager);

                        if (_speechBananaLeftDecorator == null)
                        {
                            // Side.None is passed here, whereas the common-sounds decorator gets
                            // Side.Left.
                            _speechBananaLeftDecorator = new SpeechBananaGraphDecorator(_Controller.LeftGraphingData, Side.None, LegacyMainGraphDecorator.LeftGraph, SpeechBananaDisplayMode.Low);
                        }
                        if (_commonSoundsLeftDecorator == null)
                        {
                            _commonSoundsLeftDecorator = new CommonSoundIconsGraphDecorator(Controller.LeftGraphingData, Side.Left, LegacyMainGraphDecorator.LeftGraph);
                        }
                    }
                }

                if (State.RightContext.IsValidContext && State.FittingDataManager.GetInstrument(Side.Right).Instrument != null)
                {
                    if (State.FittingDataManager.GetInstrument(Side.Right).Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.FittingRange) || !AppController.Instance.InspireIsInFullMode)
                    {
                        if (_inSituAudiometerRightManager != null)
                        {
                            _inSituAudiometerRightManager.EvaluateRangeAndCurveExtentReached -= InSituAudiometerManager_EvaluateRangeAndCurveExtentReached;
                            _inSituAudiometerRightManager.BestFitEnabledChanged -= InSituAudiometerManager_BestFitEnabledChanged;
                            _inSituAudiometerRightManager.ChangeTargetsEnabledChanged -= InSituAudiometerManager_ChangeTargetsEnabledChanged;
                            _inSituAudiometerRightManager.RefreshAudiogram -= InSituAudiometerManager_RefreshAudiogram;
                        }
                        _inSituAudiometerRightManager = new InSituAudiometerManager(State.FittingDataManager, Side.Right, _currentSideProvider);
                        _inSituAudiometerRightManager.EvaluateRangeAndCurveExtentReached += InSituAudiometerManager_EvaluateRangeAndCurveExtentReached;
                        _inSituAudiometerRightManager.BestFitEnabledChanged += InSituAudiometerManager_BestFitEnabledChanged;
                        _inSituAudiometerRightManager.ChangeTargetsEnabledChanged += InSituAudiometerManager_ChangeTargetsEnabledChanged;
                        _inSituAudiometerRightManager.RefreshAudiogram += InSituAudiometerManager_RefreshAudiogram;

                        if (_audiometerRightAudiogramDecorator != null)
                        {
                            _audiometerRightAudiogramDecorator.UnDecorate(true);
                        }
                        _audiometerRightAudiogramDecorator = new InSituInteractiveGraphDecorator(Controller.RightGraphingData, Side.Right, LegacyMainGraphDecorator.RightGraph, _inSituAudiometerRightManager);

                        if (_speechBananaRightDecorator == null)
                        {
                            _speechBananaRightDecorator = new SpeechBananaGraphDecorator(_Controller.RightGraphingData, Side.None, LegacyMainGraphDecorator.RightGraph, SpeechBananaDisplayMode.Low);
                        }
                        if (_commonSoundsRightDecorator == null)
                        {
                            _commonSoundsRightDecorator = new CommonSoundIconsGraphDecorator(Controller.RightGraphingData, Side.Right, LegacyMainGraphDecorator.RightGraph);
                        }
                    }
                }

                // Set before the base call, so the body above runs once until a binaural
                // instrument change resets the flag.
                _Initialized = true;
            }
            base.InitializeDirector();
        }

        /// <summary>
        /// For a monaural side, ControlPanel is enabled when the HearingAidAcoustics feature is
        /// supported or the side is not an open ear. Binaural leaves whatever the base rules set.
        /// </summary>
        protected override void EnforceSideRules()
        {
            base.EnforceSideRules();

            if (State.CurrentSide != Side.Binaural)
            {
                bool fullMode = State.SupportsFeature(FittingFeatures.HearingAidAcoustics);
                // The expression reduces to fullMode or not open ear: for example, no
                // HearingAidAcoustics support and an open-ear side gives false.
                ControlPanel.Enabled = fullMode ||
                                       (!fullMode && !State.FittingDataManager.GetInstrument(State.CurrentSide).AcousticPlumbingSideManager.IsOpenEar);
            }
        }

        /// <summary>
        /// Maps InSituAudiometry support per instrument to a side: both give Binaural, one gives
        /// that side, neither gives None; a missing instrument counts as unsupported.
        /// </summary>
        public override Side FeatureSupportedSide
        {
            get
            {
                Boolean leftSupportsFeature = (State.LeftContext.Instrument != null) ? FittingModel.InstrumentSupportsFeature(State.LeftContext.Instrument, FittingFeatures.InSituAudiometry) : false;
                Boolean rightSupportsFeature = (State.RightContext.Instrument != null) ? FittingModel.InstrumentSupportsFeature(State.RightContext.Instrument, FittingFeatures.InSituAudiometry) : false;

                if (leftSupportsFeature && rightSupportsFeature)
                {
                    return Side.Binaural;
                }

                if (leftSupportsFeature)
                {
                    return Side.Left;
                }

                if (rightSupportsFeature)
                {
                    return Side.Right;
                }

                return Side.None;
            }
        }

        /// <summary>
        /// The screen never offers binaural, which matches Show turning a binaural selection into
        /// one side.
        /// </summary>
        public override bool BinauralSupported
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Both graph properties defer to ShouldShowGraph, which needs the side to be within
        /// SupportedSide and able to show the view.
        /// </summary>
        public override bool ShowLeftSideGraph
        {
            get
            {
                return ShouldShowGraph(Side.Left);
            }
        }

        public override bool ShowRightSideGraph
        {
            get
            {
                return ShouldShowGraph(Side.Right);
            }
        }

        /// <summary>
        /// These features are reported unavailable on this screen; everything else is decided by
        /// the base implementation.
        /// </summary>
        public override bool IsFeatureAvailable(FittingFeatures feature)
        {
            switch (feature)
            {
                case FittingFeatures.NfbAtrHpfMenu: // In Situ doesn't derive from FittingScreenDirector, so it doesn't share the base implementation of this property.
                case FittingFeatures.HearingAidAcoustics: // In Situ does not show the venting tab.
                case FittingFeatures.NfbAtrToggle:
                case FittingFeatures.ADRCToggle:
                case FittingFeatures.HpfFrequencySliders:
                case FittingFeatures.NfbAtrFrequencySliders:
                case FittingFeatures.LdsLoadCapacitanceListEdit: // feature is too hard to turn ON
                case FittingFeatures.LdsSimpleOptions:
                    {
                        return false;
                    }
            }
            return base.IsFeatureAvailable(feature);
        }

        /// <summary>
        /// This screen uses the WinForms graph control, since it decorates the legacy graphs
        /// directly.
        /// </summary>
        protected override bool ShouldUseWpfGraphs()
        {
            return false;
        }

        protected override String GetTitle()
        {
            return UITranslator.GetString(InspireStringEnums.InspireStringKeys.TITLE_INSITU_AUDIOMETERY);
        }

        // This is in addition to the FittingScreenDirector override.
        protected override void State_SideChanged(object sender, EventArgs e)
        {
            // Binaural is ignored, because CurrentInSituAudiometerManager only resolves Left or
            // Right.
            if(State.CurrentSide == Side.Binaural)
            {
                return;
            }

            UpdateCounselButtonEnabledState();
            // When the counsel button is pressed the entire director doesn't suspend updates
            // like the rest of the fitting application. This causes the update to display the
            // current controls as if they weren't disabled.
            RefreshControlsAffectedByCounselButton(_counselGraphicToggleButton.Active);
            // With counsel off, the graphs, arrows, pulsed box and best-fit buttons are recomputed
            // for the new side; with counsel on, only the pulsed box is updated, as the rest stays
            // disabled.
            if (!_counselGraphicToggleButton.Active)
            {
                DisableOppositeGraph();
                InitializeArrowButtonsEnabledState();
                UpdatePulsedCheckboxStates();
                RefreshEnabledStates();
            }
            else
            {
                UpdatePulsedCheckboxStates();
            }

            // Base side handling runs after the audiometry controls are refreshed.
            base.State_SideChanged(sender, e);

            // Memory buttons are disabled again after the base call, so they stay off for valid
            // sides on this screen.
            if (State.RightContext.IsValidContext)
            {
                _MainGraphDecorator.SetEnableStateOfAllMemoryButtons(Side.Right, false);
            }
            if (State.LeftContext.IsValidContext)
            {
                _MainGraphDecorator.SetEnableStateOfAllMemoryButtons(Side.Left, false);
            }

            // Focus moves to the newly current side's graph.
            CurrentInSituAudiometerManager.ForceFocusOnGraph();
        }
        #endregion

        #region private helpers
        /// <summary>
        /// Rebuilds the screen when either instrument changes. Every directed control is removed
        /// and _Initialized is cleared, so the next Show builds new controls and managers; if the
        /// screen is up, Hide and Show do that at once.
        /// </summary>
        private void FittingDataManager_BinauralInstrumentChanged(object sender, EventArgs e)
        {
            // Layouts called from this method can be all parent panel because they are being entirely restructured
            using (var mgr = new LayoutSentry(FittingPanel.Parent, true))
            {
                // Early removal
                foreach (Control control in DirectedControls.Values)
                {
                    // Null or disposed entries are skipped, because they cannot be hidden or
                    // detached.
                    if (control == null || control.IsDisposed)
                        continue;

                    control.Visible = false;
                    control.Parent.Controls.Remove(control);
                }
                DirectedControls.Clear();

                _Initialized = false;

                // Refresh
                if (IsShowing)
                {
                    Hide();
                    Show();
                    // Overwrites the entry side recorded by the new Show, so the later Hide goes
                    // to the supported side rather than the side forced during re-show.
                    _sideThatWasActiveUponEnteringAudiometer = State.SupportedSide;
                }

                // Both-sides support and right-only support select the right; any other supported
                // side selects the left.
                if(State.SupportedSide == Side.Binaural || State.SupportedSide == Side.Right)
                {
                    State.CurrentSide = Side.Right;
                }
                else 
                {
                    State.CurrentSide = Side.Left;
                }
            }
        }

        void FittingDataManager_BackgroundInSituAudiogramChanged(object sender, EventArgs e)
        {
            UpdateBackgroundAudiogram();
        }

        /// <summary>
        /// Redraws the primary in-situ curve of the side named in the event. The args must be
        /// SideEventArgs, and a side other than Left or Right throws.
        /// </summary>
        void InSituAudiometerManager_RefreshAudiogram(object sender, EventArgs e)
        {
            Side side = (e as SideEventArgs).Side;
            if (side == Side.Right)
            {
                _audiometerRightAudiogramDecorator.UpdatePrimaryInSituCurve();
            }
            else if (side == Side.Left)
            {
                _audiometerLeftAudiogramDecorator.UpdatePrimaryInSituCurve();
            }
            else
            {
                throw new Exception("Cannot refresh audiogram for invalid side");
            }
        }

        /// <summary>
        /// Changes for the non-current side are ignored; RefreshEnabledStates reads only the
        /// current manager.
        /// </summary>
        private void InSituAudiometerManager_ChangeTargetsEnabledChanged(object sender, EventArgs e)
        {
            Side side = (e as SideEventArgs).Side;
            if (side == State.CurrentSide)
            {
                RefreshEnabledStates();
            }
        }

        /// <summary>
        /// Same filter as the targets handler: only the current side's change refreshes the button
        /// states.
        /// </summary>
        void InSituAudiometerManager_BestFitEnabledChanged(object sender, EventArgs e)
        {
            Side side = (e as SideEventArgs).Side;
            if (side == State.CurrentSide)
            {
                RefreshEnabledStates();
            }
        }

        /// <summary>
        /// Sets the arrows from the manager's range and curve flags; the tone button is only
        /// re-evaluated here while the current view is TechnicalToolboxLive.
        /// </summary>
        private void InSituAudiometerManager_EvaluateRangeAndCurveExtentReached(object sender, InSituAudiometerManager.EvaluateRangeAndCurveExtentReachedEventArgs e)
        {
            UpdateArrowButtonsEnabledState(e.RangeExtent, e.CurveExtent, e.OutsideRange);

            if (Controller.CurrentView.ViewType == FittingViewType.TechnicalToolboxLive)
            {
                UpdateTonePresentationButtonEnabledState();
            }
        }

        /// <summary>
        /// The sender must be a FittingInstrument. Losing the live link stops that side's tone. On
        /// reconnection, mute is forced on with the second argument true and the mute control is
        /// disabled.
        /// </summary>
        private void FittingInstrument_SameInstrumentConnectedChanged(object sender, EventArgs e)
        {
            var fittingInstrument = sender as FittingInstrument;
            if (!fittingInstrument.CanCommunicateWithLiveInstrument)
            {
                GetInSituAudiometerManager(fittingInstrument.Side).StopPlayingTone();
            }
            UpdateCounselButtonEnabledState();
            UpdateTonePresentationButtonEnabledState();
            UpdatePulsedCheckboxStates();

            if (fittingInstrument.CanCommunicateWithLiveInstrument)
            {
                fittingInstrument.MuteSideManager.SetMuteState(true,true);
                fittingInstrument.MuteSideManager.MuteEnabled = false;
            }
        }

        private void AcousticPlumbingManager_AcousticPlumbingItemChanged(object sender, SideEventArgs e)
        {
            // Uses the side in the event rather than the current side, so a plumbing change on
            // either side sets the panel's enabled state.
            ControlPanel.Enabled = !State.FittingDataManager.GetInstrument(e.Side).AcousticPlumbingSideManager.IsOpenEar;

        }

        private void CommunicationsMgr_InstrumentConnectionStatusChanged(Side side, InstrumentConnectionStatus status)
        {
            // If the back channel was just connected, and the "counsel_enabled" message from the instrument
            // arrives before the backchannel is connected, the "mute state" message will not get sent (because the backchannel
            // is disconnected). Also, because an event is fired when backchannel changes, the counsel_enabled message won't
            // again be sent. Therefore, we need to listen to the backchannel connection, and when it's connected, send the
            // "mute" message.
            if ((status == InstrumentConnectionStatus.Connected) &&
                _counselGraphicToggleButton.Enabled && _counselGraphicToggleButton.Active == false)
            {
                // Only Left and Right are handled; any other side in the status event is ignored.
                if (side == Side.Right)
                {
                    RightMuteSideManager.SetMuteState(true, true);
                }
                else if (side == Side.Left)
                {
                    LeftMuteSideManager.SetMuteState(true, true);
                }
            }
        }
        /// <summary>
        /// Finished tones re-evaluate the tone button, since it is disabled on release until the
        /// instrument allows another tone.
        /// </summary>
        private void AudiometerManager_ToneFinished(object sender, SingleTonePresentationEventArgs e)
        {
            UpdateTonePresentationButtonEnabledState();
        }

        /// <summary>
        /// Reset applies only to the current side's manager.
        /// </summary>
        private void roundedButtonReset_Click(object sender, EventArgs e)
        {
            CurrentInSituAudiometerManager.HandleReset();
        }

        /// <summary>
        /// Update targets. When both sides can best fit, a dialog lets the user tick sides and each
        /// ticked side is updated, left first. Cancelling, or ticking nothing, changes nothing.
        /// Otherwise only the current side is updated.
        /// </summary>
        private void roundedButtonUpdateTargets_Click(object sender, EventArgs e)
        {
            InSituAudiogramManager inSituAudiogramManager = State.FittingDataManager.InSituAudiogramManager;

            // If we can best fit on each side and can do both sides, we have to give the user the option to only do one.
            // Otherwise, we apply to the allowed side, or the currently selected side.
            if (inSituAudiogramManager.GetCanBestFit(Side.Right) && inSituAudiogramManager.GetCanBestFit(Side.Left))
            {
                var result = new BinauralConfirmationViewModel(
                    UITranslator.GetString(InspireStringEnums.InspireStringKeys.LABEL_INSITU_CONFIRMATION_UPDATE_TARGETS_APPLIES_TO),
                    UITranslator.GetString(InspireStringEnums.InspireStringKeys.BUTTON_LEFT), UITranslator.GetString(InspireStringEnums.InspireStringKeys.BUTTON_RIGHT), true, true);
                BinauralConfirmationView.Show(UITranslator.GetString(InspireStringEnums.InspireStringKeys.BUTTON_INSITU_BEST_FIT_TARGETS_TOOLTIP),
                    result, "InSituConfirmationUpdateTargets");

                if (result.Result == CustomMessageBoxResult.OK)
                {
                    if (result.IsLeftChecked)
                    {
                        State.FittingDataManager.UsePrimaryInSituAudiogramInFitting(Side.Left);
                    }
                    if (result.IsRightChecked)
                    {
                        State.FittingDataManager.UsePrimaryInSituAudiogramInFitting(Side.Right);
                    }
                }
            }
            else
            {
                State.FittingDataManager.UsePrimaryInSituAudiogramInFitting(State.CurrentSide);
            }
        }

        /// <summary>
        /// Best fit. With both sides ticked, one Binaural call is made instead of two single-side
        /// calls; with one tick, only that side. Without the dialog, only the current side is best
        /// fitted.
        /// </summary>
        private void roundedButtonBestFit_Click(object sender, EventArgs e)
        {
            InSituAudiogramManager inSituAudiogramManager = State.FittingDataManager.InSituAudiogramManager;

            // If we can best fit on each side and can do both sides, we have to give the user the option to only do one.
            // Otherwise, we apply to the allowed side, or the currently selected side.
            if (inSituAudiogramManager.GetCanBestFit(Side.Right) && inSituAudiogramManager.GetCanBestFit(Side.Left))
            {
                var result = new BinauralConfirmationViewModel(
                    UITranslator.GetString(InspireStringEnums.InspireStringKeys.LABEL_INSITU_CONFIRMATION_BEST_FIT_APPLIES_TO),
                    UITranslator.GetString(InspireStringEnums.InspireStringKeys.BUTTON_LEFT), UITranslator.GetString(InspireStringEnums.InspireStringKeys.BUTTON_RIGHT), true, true);
                BinauralConfirmationView.Show(UITranslator.GetString(InspireStringEnums.InspireStringKeys.BUTTON_INSITU_BEST_FIT_TARGETS_TOOLTIP),
                    result, "InSituConfirmationBestFit");

                if (result.Result == CustomMessageBoxResult.OK)
                {
                    if (result.IsLeftChecked && result.IsRightChecked)
                    {
                        State.FittingDataManager.UsePrimaryInSituAudiogramInFittingAndBestFit(Side.Binaural);
                    }
                    else if (result.IsLeftChecked)
                    {
                        State.FittingDataManager.UsePrimaryInSituAudiogramInFittingAndBestFit(Side.Left);
                    }
                    else if (result.IsRightChecked)
                    {
                        State.FittingDataManager.UsePrimaryInSituAudiogramInFittingAndBestFit(Side.Right);
                    }
                }
            }
            else
            {
                State.FittingDataManager.UsePrimaryInSituAudiogramInFittingAndBestFit(State.CurrentSide);
            }
        }

        /// <summary>
        /// Both radio buttons raise CheckedChanged on every switch, because they share a container;
        /// acting only when this one becomes checked applies the Threshold mode once, to both
        /// managers.
        /// </summary>
        private void thresholdRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (_thresholdRadioButton.Checked)
            {
                if (_inSituAudiometerLeftManager != null)
                {
                    _inSituAudiometerLeftManager.HandleChangedInSituCurveMode(InSituAudiometerManager.PrimaryInSituCurveMode.Threshold);
                }
                if (_inSituAudiometerRightManager != null)
                {
                    _inSituAudiometerRightManager.HandleChangedInSituCurveMode(InSituAudiometerManager.PrimaryInSituCurveMode.Threshold);
                }
                CurrentInSituAudiometerManager.ForceFocusOnGraph();
            }
        }

        /// <summary>
        /// UCL counterpart of the threshold handler: both existing managers switch to UcL, and the
        /// current graph gets focus back.
        /// </summary>
        private void uclRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (_uclRadioButton.Checked)
            {
                if (_inSituAudiometerLeftManager != null)
                {
                    _inSituAudiometerLeftManager.HandleChangedInSituCurveMode(InSituAudiometerManager.PrimaryInSituCurveMode.UcL);
                }
                if (_inSituAudiometerRightManager != null)
                {
                    _inSituAudiometerRightManager.HandleChangedInSituCurveMode(InSituAudiometerManager.PrimaryInSituCurveMode.UcL);
                }
                CurrentInSituAudiometerManager.ForceFocusOnGraph();
            }
        }

        /// <summary>
        /// Each arrow button forwards to the matching handler on the current side's manager; the
        /// manager's range event then updates which arrows stay enabled.
        /// </summary>
        private void levelArrowGraphicButtonUp_Click(object sender, EventArgs e)
        {
            InSituAudiometerManager inSituAudiometerManager = CurrentInSituAudiometerManager;
            inSituAudiometerManager.HandleUpArrow();
        }

        private void levelArrowGraphicButtonDown_Click(object sender, EventArgs e)
        {
            InSituAudiometerManager inSituAudiometerManager = CurrentInSituAudiometerManager;
            inSituAudiometerManager.HandleDownArrow();
        }

        private void frequencyArrowGraphicButtonRight_Click(object sender, EventArgs e)
        {
            InSituAudiometerManager inSituAudiometerManager = CurrentInSituAudiometerManager;
            inSituAudiometerManager.HandleRightArrow();
        }

        private void frequencyArrowGraphicButtonLeft_Click(object sender, EventArgs e)
        {
            InSituAudiometerManager inSituAudiometerManager = CurrentInSituAudiometerManager;
            inSituAudiometerManager.HandleLeftArrow();
        }

        /// <summary>
        /// Overlays are toggled on both graphs together, then focus returns to the current graph.
        /// </summary>
        private void displaySpeechBananaCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            UpdateSpeechBananaDisplay();
            CurrentInSituAudiometerManager.ForceFocusOnGraph();
        }

        private void displayCommonSoundsCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            UpdateCommonSoundsDisplay();
            CurrentInSituAudiometerManager.ForceFocusOnGraph();
        }

        /// <summary>
        /// Only the current manager gets the new pulse mode. UpdatePulsedCheckboxStates also sets
        /// Checked, which comes back through here with the manager's own value.
        /// </summary>
        private void checkBoxPulsed_CheckedChanged(object sender, EventArgs e)
        {
            CurrentInSituAudiometerManager.HandleChangedPulseMode(_checkBoxPulsed.Checked);
            CurrentInSituAudiometerManager.ForceFocusOnGraph();
        }

        /// <summary>
        /// Release disables the button at once. The tone stops here only if 250 ms have passed;
        /// otherwise the timer tick stops it. Example: release at 100 ms means the stop happens at
        /// the 250 ms tick.
        /// </summary>
        private void presentToneGraphicButton_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                _presentToneGraphicButton.Enabled = false;
                InSituAudiometerManager inSituAudiometerManager = CurrentInSituAudiometerManager;
                _hasUserStoppedTone = true;
                if (_hasMinTimePassed)
                {
                    inSituAudiometerManager.StopPlayingTone();
                }
            }
        }

        /// <summary>
        /// One-shot: the timer is stopped, detached and disposed on its first tick, so a later
        /// press creates a new one.
        /// </summary>
        private void ShortToneTimerCallback(object sender, EventArgs e)
        {
            if (_shortToneTimer != null)
            {
                _shortToneTimer.Stop();
                _shortToneTimer.Tick -= ShortToneTimerCallback;
                _shortToneTimer.Dispose();
                _shortToneTimer = null;
            }

            _hasMinTimePassed = true;
            // Covers the early-release case: mouse-up came before 250 ms, so the stop was left for
            // this tick.
            if (_hasUserStoppedTone)
            {
                InSituAudiometerManager inSituAudiometerManager = CurrentInSituAudiometerManager;
                inSituAudiometerManager.StopPlayingTone();
            }
        }

        /// <summary>
        /// Press starts the tone and clears both flags. The 250 ms timer is created only if none is
        /// pending, so a quick second press is governed by the first press's timer.
        /// </summary>
        private void presentToneGraphicButton_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                InSituAudiometerManager inSituAudiometerManager = CurrentInSituAudiometerManager;
                inSituAudiometerManager.StartPlayingTone();

                _hasMinTimePassed = false;
                _hasUserStoppedTone = false;
                if (_shortToneTimer == null)
                {
                    _shortToneTimer = new Timer();
                    _shortToneTimer.Tick += ShortToneTimerCallback;
                    _shortToneTimer.Interval = 250;
                    _shortToneTimer.Start();
                }
            }
        }

        /// <summary>
        /// Applies the counsel state to the controls and to every existing manager, swaps the
        /// tooltip between its counselling and back-to-fitting texts, and refocuses the graph.
        /// </summary>
        private void counselGraphicToggleButton_Toggled(object sender, EventArgs e)
        {
            RefreshControlsAffectedByCounselButton(_counselGraphicToggleButton.Active);
            if (_inSituAudiometerLeftManager != null)
            {
                _inSituAudiometerLeftManager.HandleCounselToggleButton(_counselGraphicToggleButton.Active);
            }
            if (_inSituAudiometerRightManager != null)
            {
                _inSituAudiometerRightManager.HandleCounselToggleButton(_counselGraphicToggleButton.Active);
            }

            if (_counselGraphicToggleButton.Active)
            {
                ToolTip.SetToolTip(_counselGraphicToggleButton, UITranslator.GetString(InspireStringEnums.InspireStringKeys.BUTTON_INSITU_BACK_TO_FITTING_TOOLTIP));
            }
            else
            {
                ToolTip.SetToolTip(_counselGraphicToggleButton, UITranslator.GetString(InspireStringEnums.InspireStringKeys.BUTTON_INSITU_COUNSELING_TOOLTIP));
            }

            CurrentInSituAudiometerManager.ForceFocusOnGraph();
        }

        /// <summary>
        /// Builds every control and layout panel and wires the handlers. It runs on each
        /// initialization, so a rebuild after a binaural instrument change creates a fresh set.
        /// </summary>
        private void InitializeControls()
        {
            // Initialize controls: all controls are initialized in InitializeControls, even though some of these controls are only placed in the FittingPanel (ControlPanel) during Show().

            #region InitializeControls setup

            _mainBottomPanel = new Panel();
            _bottomLayoutPanel = new DoubleBufferedTableLayoutPanel();
            _leftLayoutPanel = new DoubleBufferedTableLayoutPanel();
            _commonSoundsAndSpeechBananaCheckBoxesLayoutPanel = new DoubleBufferedTableLayoutPanel();
            _middleLayoutPanel = new DoubleBufferedTableLayoutPanel();
            _thresholdRadioButtonLayoutPanel = new DoubleBufferedTableLayoutPanel();
            _rightLayoutPanel = new DoubleBufferedTableLayoutPanel();
            _bestFitAndTargetButtonsLayoutPanel = new DoubleBufferedTableLayoutPanel();

            _counselGraphicToggleButton = new GraphicToggleButton();
            _presentToneGraphicButton = new GraphicButton();
            _checkBoxPulsed = new AntiAliasCheckBox();
            _displayCommonSoundsCheckBox = new AntiAliasCheckBox();
            _displaySpeechBananaCheckBox = new AntiAliasCheckBox();
            _levelArrowGraphicButtonUp = new GraphicButton();
            _levelArrowGraphicButtonDown = new GraphicButton();
            _roundedButtonBestFit = new RoundButton();
            _roundedButtonUpdateTargets = new RoundButton();
            _frequencyArrowGraphicButtonLeft = new GraphicButton();
            _frequencyArrowGraphicButtonRight = new GraphicButton();
            _thresholdRadioButton = new AntiAliasRadioButton();
            _uclRadioButton = new AntiAliasRadioButton();
            _roundedButtonReset = new RoundButton();
            #endregion InitializeControls setup

            #region _mainBottomPanel

            // Layout is suspended on all inner panels while they are filled, and resumed in the
            // same order at the end of this method.
            _bottomLayoutPanel.SuspendLayout();
            _leftLayoutPanel.SuspendLayout();
            _commonSoundsAndSpeechBananaCheckBoxesLayoutPanel.SuspendLayout();
            _middleLayoutPanel.SuspendLayout();
            _thresholdRadioButtonLayoutPanel.SuspendLayout();
            _rightLayoutPanel.SuspendLayout();
            _bestFitAndTargetButtonsLayoutPanel.SuspendLayout();

            _mainBottomPanel.Controls.Add(_bottomLayoutPanel); // Can't add this to FittingPanel because there's a layout issue when FittingPanel is the SuspendLayout/ResumeLayout parent here, and for cloud fitting, this gets added during Show(), not Initialize.
            _mainBottomPanel.Dock = DockStyle.Fill;
            _mainBottomPanel.BackColor = Color.Transparent;
            _mainBottomPanel.Name = "mainBottomPanel";
            // Registered so that FittingDataManager_BinauralInstrumentChanged can find and remove
            // the panel when it rebuilds.
            ControlPanel.Controls.Add(_mainBottomPanel);
            DirectedControls.Add("Audiometry main bottom panel", _mainBottomPanel);

            #endregion

            #region _bottomLayoutPanel

            // The outer columns take 50% each and the middle sizes to its content, which keeps the
            // arrow cluster centred.
            _bottomLayoutPanel.ColumnCount = 3;
            _bottomLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            _bottomLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            _bottomLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            _bottomLayoutPanel.Controls.Add(_leftLayoutPanel, 0, 0);
            _bottomLayoutPanel.Controls.Add(_middleLayoutPanel, 1, 0);
            _bottomLayoutPanel.Controls.Add(_rightLayoutPanel, 2, 0);
            _bottomLayoutPanel.Dock = DockStyle.Fill;
            _bottomLayoutPanel.Location = new Point(0, 0);
            _bottomLayoutPanel.Name = "bottomLayoutPanel";
            _bottomLayoutPanel.RowCount = 1;
            _bottomLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            _bottomLayoutPanel.Size = new Size(790, 220);
            _bottomLayoutPanel.TabIndex = 0;

            #endregion

            #region _counselGraphicToggleButton

            _counselGraphicToggleButton.Anchor = AnchorStyles.Top |
                                                 AnchorStyles.Left;
            _counselGraphicToggleButton.BackColor = Color.Transparent;
            _counselGraphicToggleButton.Location = new Point(60, 68);
            _counselGraphicToggleButton.Margin = new Padding(40, 0, 0, 0);
            _counselGraphicToggleButton.Name = "counselGraphicToggleButton";
            ThemeManager.Instance.ApplyTheme(_counselGraphicToggleButton, ButtonTheme.CounselToggle);
            ToolTip.SetToolTip(_counselGraphicToggleButton,
                               UITranslator.GetString(InspireStringEnums.InspireStringKeys.BUTTON_INSITU_COUNSELING_TOOLTIP));
            _counselGraphicToggleButton.TabIndex = 1;
            _counselGraphicToggleButton.UseVisualStyleBackColor = false;
            _counselGraphicToggleButton.Toggled += counselGraphicToggleButton_Toggled;

            #endregion

            #region _presentToneGraphicButton

            _presentToneGraphicButton.Anchor = AnchorStyles.Top |
                                               AnchorStyles.Bottom |
                                               AnchorStyles.Left |
                                               AnchorStyles.Right;
            _presentToneGraphicButton.BackColor = Color.Transparent;
            _presentToneGraphicButton.Location = new Point(37, 74);
            _presentToneGraphicButton.Margin = new Padding(1);
            _presentToneGraphicButton.Name = "presentToneGraphicButton";
            ThemeManager.Instance.ApplyTheme(_presentToneGraphicButton, ButtonTheme.InSituPresentTone);
            ToolTip.SetToolTip(_presentToneGraphicButton,
                               UITranslator.GetString(InspireStringEnums.InspireStringKeys.BUTTON_INSITU_PRESENTATION_TOOLTIP));
            _presentToneGraphicButton.TabIndex = 0;
            _presentToneGraphicButton.UseVisualStyleBackColor = false;
            // Press and release are handled separately, instead of Click, so the tone lasts while
            // the button is held.
            _presentToneGraphicButton.MouseDown += presentToneGraphicButton_MouseDown;
            _presentToneGraphicButton.MouseUp += presentToneGraphicButton_MouseUp;

            #endregion

            #region _rightLayoutPanel

            _rightLayoutPanel.AutoSize = true;
            _rightLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            _rightLayoutPanel.BackColor = Color.Transparent;
            _rightLayoutPanel.ColumnCount = 1;
            _rightLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            _rightLayoutPanel.Controls.Add(_bestFitAndTargetButtonsLayoutPanel, 0, 1);
            _rightLayoutPanel.Controls.Add(_thresholdRadioButtonLayoutPanel, 0, 2);
            _rightLayoutPanel.Controls.Add(_roundedButtonReset, 0, 3);
            _rightLayoutPanel.Dock = DockStyle.Right;
            _rightLayoutPanel.Name = "rightLayoutPanel";
            // Rows 0 and 4 are 50% spacers around the auto-sized rows 1 to 3, which centres the
            // content vertically; the left and middle panels use the same pattern.
            _rightLayoutPanel.RowCount = 5;
            _rightLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            _rightLayoutPanel.RowStyles.Add(new RowStyle());
            _rightLayoutPanel.RowStyles.Add(new RowStyle());
            _rightLayoutPanel.RowStyles.Add(new RowStyle());
            _rightLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            _rightLayoutPanel.TabIndex = 0;

            #endregion

            #region _checkBoxPulsed

            _checkBoxPulsed.AutoSize = true;
            _checkBoxPulsed.BackColor = Color.Transparent;
            _checkBoxPulsed.ForeColor = ColorTheme.GetColor(ThemeColor.ControlFontOnBrightBackground);
            _checkBoxPulsed.Location = new Point(124, 145);
            _checkBoxPulsed.Name = "checkBoxPulsed";
            _checkBoxPulsed.Size = new Size(58, 17);
            _checkBoxPulsed.TabIndex = 2;
            _checkBoxPulsed.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.LABEL_INSITU_PULSED);
            _checkBoxPulsed.UseVisualStyleBackColor = false;
            // Set before the handler is attached, so building the control does not push a pulse
            // mode to a manager.
            _checkBoxPulsed.Checked = true;
            _checkBoxPulsed.CheckedChanged += checkBoxPulsed_CheckedChanged;

            #endregion

            #region _leftLayoutPanel

            _leftLayoutPanel.ColumnCount = 1;
            _leftLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            _leftLayoutPanel.Controls.Add(_commonSoundsAndSpeechBananaCheckBoxesLayoutPanel, 0, 2);
            _leftLayoutPanel.Controls.Add(_counselGraphicToggleButton, 0, 1);
            _leftLayoutPanel.Dock = DockStyle.Left;
            _leftLayoutPanel.Name = "leftLayoutPanel";
            _leftLayoutPanel.RowCount = 5;
            _leftLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            _leftLayoutPanel.RowStyles.Add(new RowStyle());
            _leftLayoutPanel.RowStyles.Add(new RowStyle());
            _leftLayoutPanel.RowStyles.Add(new RowStyle());
            _leftLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            _leftLayoutPanel.TabIndex = 2;

            #endregion

            #region _commonSoundsAndSpeechBananaCheckBoxesLayoutPanel

            _commonSoundsAndSpeechBananaCheckBoxesLayoutPanel.ColumnCount = 1;
            _commonSoundsAndSpeechBananaCheckBoxesLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            _commonSoundsAndSpeechBananaCheckBoxesLayoutPanel.Controls.Add(_displaySpeechBananaCheckBox, 0, 1);
            _commonSoundsAndSpeechBananaCheckBoxesLayoutPanel.Controls.Add(_displayCommonSoundsCheckBox, 0, 0);
            _commonSoundsAndSpeechBananaCheckBoxesLayoutPanel.Location = new Point(3, 109);
            _commonSoundsAndSpeechBananaCheckBoxesLayoutPanel.Name =
                "commonSoundsAndSpeechBananaCheckBoxesLayoutPanel";
            _commonSoundsAndSpeechBananaCheckBoxesLayoutPanel.RowCount = 2;
            _commonSoundsAndSpeechBananaCheckBoxesLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            _commonSoundsAndSpeechBananaCheckBoxesLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            _commonSoundsAndSpeechBananaCheckBoxesLayoutPanel.Size = new Size(189, 47);
            _commonSoundsAndSpeechBananaCheckBoxesLayoutPanel.TabIndex = 1;

            #endregion

            #region _displayCommonSoundsCheckBox

            _displayCommonSoundsCheckBox.Anchor = AnchorStyles.Bottom |
                                                  AnchorStyles.Left;
            _displayCommonSoundsCheckBox.AutoSize = true;
            _displayCommonSoundsCheckBox.BackColor = Color.Transparent;
            _displayCommonSoundsCheckBox.ForeColor = ColorTheme.GetColor(ThemeColor.ControlFontOnBrightBackground);
            _displayCommonSoundsCheckBox.Location = new Point(3, 3);
            _displayCommonSoundsCheckBox.Name = "displayCommonSoundsCheckBox";
            _displayCommonSoundsCheckBox.Size = new Size(143, 17);
            _displayCommonSoundsCheckBox.TabIndex = 0;
            _displayCommonSoundsCheckBox.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.LABEL_INSITU_DISPLAY_COMMON_SOUNDS);
            _displayCommonSoundsCheckBox.UseVisualStyleBackColor = true;
            _displayCommonSoundsCheckBox.CheckedChanged += displayCommonSoundsCheckBox_CheckedChanged;

            #endregion

            #region _displaySpeechBananaCheckBox

            _displaySpeechBananaCheckBox.AutoSize = true;
            _displaySpeechBananaCheckBox.BackColor = Color.Transparent;
            _displaySpeechBananaCheckBox.ForeColor = ColorTheme.GetColor(ThemeColor.ControlFontOnBrightBackground);
            _displaySpeechBananaCheckBox.Location = new Point(3, 26);
            _displaySpeechBananaCheckBox.Margin = new Padding(3, 0, 3, 3);
            _displaySpeechBananaCheckBox.Name = "displaySpeechBananaCheckBox";
            _displaySpeechBananaCheckBox.Size = new Size(140, 17);
            _displaySpeechBananaCheckBox.TabIndex = 1;
            _displaySpeechBananaCheckBox.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.LABEL_INSITU_DISPLAY_SPEECH_BANANA);
            _displaySpeechBananaCheckBox.UseVisualStyleBackColor = true;
            _displaySpeechBananaCheckBox.CheckedChanged += displaySpeechBananaCheckBox_CheckedChanged;

            #endregion

            #region _middleLayoutPanel

            _middleLayoutPanel.AutoSize = true;
            _middleLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            _middleLayoutPanel.ColumnCount = 3;
            _middleLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            _middleLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            _middleLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            // The row counter places the up arrow in row 1, the left arrow, tone button and right
            // arrow in row 2, and the down arrow with the pulsed box in row 3.
            int row = 1;
            _middleLayoutPanel.Controls.Add(_levelArrowGraphicButtonUp, 1, row++);
            _middleLayoutPanel.Controls.Add(_frequencyArrowGraphicButtonLeft, 0, row);
            _middleLayoutPanel.Controls.Add(_presentToneGraphicButton, 1, row);
            _middleLayoutPanel.Controls.Add(_frequencyArrowGraphicButtonRight, 2, row++);
            _middleLayoutPanel.Controls.Add(_levelArrowGraphicButtonDown, 1, row);
            _middleLayoutPanel.Controls.Add(_checkBoxPulsed, 2, row);
            _middleLayoutPanel.Dock = DockStyle.Fill;
            _middleLayoutPanel.Margin = new Padding(0);
            _middleLayoutPanel.Name = "middleLayoutPanel";
            _middleLayoutPanel.RowCount = 5;
            _middleLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            _middleLayoutPanel.RowStyles.Add(new RowStyle());
            _middleLayoutPanel.RowStyles.Add(new RowStyle());
            _middleLayoutPanel.RowStyles.Add(new RowStyle());
            _middleLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            _middleLayoutPanel.Size = new Size(300, 214);
            _middleLayoutPanel.TabIndex = 3;

            #endregion

            #region _levelArrowGraphicButtonUp

            _levelArrowGraphicButtonUp.Anchor = AnchorStyles.Bottom;
            _levelArrowGraphicButtonUp.BackColor = Color.Transparent;
            _levelArrowGraphicButtonUp.Location = new Point(60, 48);
            _levelArrowGraphicButtonUp.Margin = new Padding(0);
            _levelArrowGraphicButtonUp.Name = "levelArrowGraphicButtonUp";
            ThemeManager.Instance.ApplyTheme(_levelArrowGraphicButtonUp, ButtonTheme.InSituSoundLevelUp);
            ToolTip.SetToolTip(_levelArrowGraphicButtonUp,
                               UITranslator.GetString(InspireStringEnums.InspireStringKeys.BUTTON_INSITU_UP_ARROW_TOOLTIP));
            _levelArrowGraphicButtonUp.TabIndex = 0;
            _levelArrowGraphicButtonUp.UseVisualStyleBackColor = false;
            _levelArrowGraphicButtonUp.Click += levelArrowGraphicButtonUp_Click;

            #endregion

            #region _levelArrowGraphicButtonDown

            _levelArrowGraphicButtonDown.Anchor = AnchorStyles.Top;
            _levelArrowGraphicButtonDown.BackColor = Color.Transparent;
            _levelArrowGraphicButtonDown.Location = new Point(55, 142);
            _levelArrowGraphicButtonDown.Margin = new Padding(0);
            _levelArrowGraphicButtonDown.Name = "levelArrowGraphicButtonDown";
            ThemeManager.Instance.ApplyTheme(_levelArrowGraphicButtonDown, ButtonTheme.InSituSoundLevelDownward);
            ToolTip.SetToolTip(_levelArrowGraphicButtonDown,
                               UITranslator.GetString(InspireStringEnums.InspireStringKeys.BUTTON_INSITU_DOWN_ARROW_TOOLTIP));
            _levelArrowGraphicButtonDown.TabIndex = 1;
            _levelArrowGraphicButtonDown.UseVisualStyleBackColor = false;
            _levelArrowGraphicButtonDown.Click += levelArrowGraphicButtonDown_Click;

            #endregion

            #region _thresholdRadioButton

            _thresholdRadioButton.AutoSize = true;
            _thresholdRadioButton.BackColor = Color.Transparent;
            _thresholdRadioButton.ForeColor = ColorTheme.GetColor(ThemeColor.ControlFontOnBrightBackground);
            _thresholdRadioButton.Location = new Point(3, 3);
            _thresholdRadioButton.Name = "thresholdRadioButton";
            _thresholdRadioButton.Size = new Size(72, 17);
            _thresholdRadioButton.TabIndex = 0;
            _thresholdRadioButton.TabStop = true;
            _thresholdRadioButton.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.LABEL_INSITU_THRESHOLD);
            _thresholdRadioButton.UseVisualStyleBackColor = false;
            // Checked is set before the handler is attached, so no curve mode is applied while the
            // controls are built.
            _thresholdRadioButton.Checked = true;
            _thresholdRadioButton.CheckedChanged += thresholdRadioButton_CheckedChanged;

            #endregion

            #region _thresholdRadioButtonLayoutPanel

            _thresholdRadioButtonLayoutPanel.Anchor = AnchorStyles.None;
            _thresholdRadioButtonLayoutPanel.AutoSize = true;
            _thresholdRadioButtonLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            _thresholdRadioButtonLayoutPanel.BackColor = Color.Transparent;
            _thresholdRadioButtonLayoutPanel.ColumnCount = 1;
            _thresholdRadioButtonLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            _thresholdRadioButtonLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
            _thresholdRadioButtonLayoutPanel.Controls.Add(_uclRadioButton, 0, 1);
            _thresholdRadioButtonLayoutPanel.Controls.Add(_thresholdRadioButton, 0, 0);
            _thresholdRadioButtonLayoutPanel.Location = new Point(3, 77);
            _thresholdRadioButtonLayoutPanel.Name = "thresholdRadioButtonLayoutPanel";
            _thresholdRadioButtonLayoutPanel.RowCount = 2;
            _thresholdRadioButtonLayoutPanel.RowStyles.Add(new RowStyle());
            _thresholdRadioButtonLayoutPanel.RowStyles.Add(new RowStyle());
            _thresholdRadioButtonLayoutPanel.Size = new Size(215, 46);
            _thresholdRadioButtonLayoutPanel.TabIndex = 3;

            #endregion

            #region _bestFitAndTargetButtonsLayoutPanel

            _bestFitAndTargetButtonsLayoutPanel.AutoSize = true;
            _bestFitAndTargetButtonsLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            _bestFitAndTargetButtonsLayoutPanel.ColumnCount = 1;
            _bestFitAndTargetButtonsLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            _bestFitAndTargetButtonsLayoutPanel.Controls.Add(_roundedButtonUpdateTargets, 0, 1);
            _bestFitAndTargetButtonsLayoutPanel.Controls.Add(_roundedButtonBestFit, 0, 0);
            _bestFitAndTargetButtonsLayoutPanel.Location = new Point(3, 3);
            _bestFitAndTargetButtonsLayoutPanel.Name = "bestFitAndTargetButtonsLayoutPanel";
            _bestFitAndTargetButtonsLayoutPanel.RowCount = 2;
            _bestFitAndTargetButtonsLayoutPanel.RowStyles.Add(new RowStyle());
            _bestFitAndTargetButtonsLayoutPanel.RowStyles.Add(new RowStyle());
            _bestFitAndTargetButtonsLayoutPanel.Size = new Size(215, 68);
            _bestFitAndTargetButtonsLayoutPanel.TabIndex = 2;

            #endregion

            #region _roundedButtonBestFit

            _roundedButtonBestFit.Anchor = AnchorStyles.Bottom |
                                           AnchorStyles.Left;
            _roundedButtonBestFit.Location = new Point(3, 8);
            _roundedButtonBestFit.Name = "roundedButtonBestFit";
            _roundedButtonBestFit.Size = new Size(165, 24);
            _roundedButtonBestFit.TabIndex = 4;
            _roundedButtonBestFit.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.BUTTON_INSITU_BEST_FIT);
            ToolTip.SetToolTip(_roundedButtonBestFit, UITranslator.GetString(InspireStringEnums.InspireStringKeys.BUTTON_INSITU_BEST_FIT_TOOLTIP));
            ThemeManager.Instance.ApplyTheme(_roundedButtonBestFit, RoundButtonTheme.InSitu);
            _roundedButtonBestFit.Click += roundedButtonBestFit_Click;

            #endregion

            #region _roundedButtonUpdateTargets

            _roundedButtonUpdateTargets.Location = new Point(3, 37);
            _roundedButtonUpdateTargets.Name = "roundedButtonUpdateTargets";
            _roundedButtonUpdateTargets.Size = new Size(165, 24);
            _roundedButtonUpdateTargets.TabIndex = 5;
            _roundedButtonUpdateTargets.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.BUTTON_INSITU_UPDATE_TARGETS);
            ToolTip.SetToolTip(_roundedButtonUpdateTargets, UITranslator.GetString(InspireStringEnums.InspireStringKeys.BUTTON_INSITU_UPDATE_TARGETS_TOOLTIP));
            ThemeManager.Instance.ApplyTheme(_roundedButtonUpdateTargets, RoundButtonTheme.InSitu);
            _roundedButtonUpdateTargets.Click += roundedButtonUpdateTargets_Click;

            #endregion

            #region _frequencyArrowGraphicButtonLeft

            _frequencyArrowGraphicButtonLeft.Anchor = AnchorStyles.Right;
            _frequencyArrowGraphicButtonLeft.Location = new Point(3, 95);
            _frequencyArrowGraphicButtonLeft.Margin = new Padding(0);
            _frequencyArrowGraphicButtonLeft.Name = "frequencyArrowGraphicButtonLeft";
            ThemeManager.Instance.ApplyTheme(_frequencyArrowGraphicButtonLeft, ButtonTheme.InSituFrequencyLeft);
            ToolTip.SetToolTip(_frequencyArrowGraphicButtonRight,
                               UITranslator.GetString(InspireStringEnums.InspireStringKeys.BUTTON_INSITU_RIGHT_ARROW_TOOLTIP));
            _frequencyArrowGraphicButtonLeft.TabIndex = 3;
            _frequencyArrowGraphicButtonLeft.UseVisualStyleBackColor = true;
            _frequencyArrowGraphicButtonLeft.Click += frequencyArrowGraphicButtonLeft_Click;

            #endregion

            #region _frequencyArrowGraphicButtonRight

            _frequencyArrowGraphicButtonRight.Anchor = AnchorStyles.Left;
            _frequencyArrowGraphicButtonRight.Location = new Point(124, 95);
            _frequencyArrowGraphicButtonRight.Margin = new Padding(0);
            _frequencyArrowGraphicButtonRight.Name = "frequencyArrowGraphicButtonRight";
            ThemeManager.Instance.ApplyTheme(_frequencyArrowGraphicButtonRight, ButtonTheme.InSituFrequencyRight);
            ToolTip.SetToolTip(_frequencyArrowGraphicButtonLeft,
                               UITranslator.GetString(InspireStringEnums.InspireStringKeys.BUTTON_INSITU_LEFT_ARROW_TOOLTIP));
            _frequencyArrowGraphicButtonRight.TabIndex = 4;
            _frequencyArrowGraphicButtonRight.UseVisualStyleBackColor = true;
            _frequencyArrowGraphicButtonRight.Click += frequencyArrowGraphicButtonRight_Click;

            #endregion

            #region _uclRadioButton

            _uclRadioButton.AutoSize = true;
            _uclRadioButton.BackColor = Color.Transparent;
            _uclRadioButton.ForeColor = ColorTheme.GetColor(ThemeColor.ControlFontOnBrightBackground);
            _uclRadioButton.Location = new Point(3, 26);
            _uclRadioButton.Name = "UCLRadioButton";
            _uclRadioButton.Size = new Size(46, 17);
            _uclRadioButton.TabIndex = 1;
            _uclRadioButton.TabStop = true;
            _uclRadioButton.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.LABEL_INSITU_UCL);
            _uclRadioButton.UseVisualStyleBackColor = false;
            _uclRadioButton.CheckedChanged += uclRadioButton_CheckedChanged;

            #endregion

            #region _roundedButtonReset

            _roundedButtonReset.BackColor = Color.Transparent;
            _roundedButtonReset.Location = new Point(3, 129);
            _roundedButtonReset.Name = "roundedButtonReset";
            _roundedButtonReset.Size = new Size(165, 24);
            _roundedButtonReset.TabIndex = 1;
            _roundedButtonReset.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.BUTTON_RESET);
            ToolTip.SetToolTip(_roundedButtonReset,
                               UITranslator.GetString(InspireStringEnums.InspireStringKeys.BUTTON_INSITU_RESET_TOOLTIP));
            ThemeManager.Instance.ApplyTheme(_roundedButtonReset, RoundButtonTheme.InSitu);
            _roundedButtonReset.Click += roundedButtonReset_Click;

            #endregion

            // The overlay check boxes start unchecked, so this takes any existing overlay
            // decorators off the graphs.
            UpdateSpeechBananaDisplay(); // Set check boxes according to settings and decorate.
            UpdateCommonSoundsDisplay();

            // Applies the open-ear rule to ControlPanel as soon as the controls exist.
            EnforceSideRules();
            
            // The pulsed box appears in both arrays, so it is switched off with counsel and also
            // switched back on when counsel is released.
            _controlsAffectedByCounselButton = new Control[]
                                                   {
                                                       _checkBoxPulsed,
                                                       _thresholdRadioButton,
                                                       _uclRadioButton,
                                                       _roundedButtonReset,
                                                   };
            _dataObjectControlsAffectedByCounselButton = new Control[]
                                                             {
                                                                 _levelArrowGraphicButtonUp,
                                                                 _levelArrowGraphicButtonDown,
                                                                 _frequencyArrowGraphicButtonRight,
                                                                 _frequencyArrowGraphicButtonLeft,
                                                                 _presentToneGraphicButton,
                                                                 _checkBoxPulsed,
                                                                 _roundedButtonBestFit,
                                                                 _roundedButtonUpdateTargets,
                                                             }; 

            // Layout resumes on every panel suspended above, once all the children are in place.
            _bottomLayoutPanel.ResumeLayout();
            _leftLayoutPanel.ResumeLayout();
            _commonSoundsAndSpeechBananaCheckBoxesLayoutPanel.ResumeLayout();
            _middleLayoutPanel.ResumeLayout();
            _thresholdRadioButtonLayoutPanel.ResumeLayout();
            _rightLayoutPanel.ResumeLayout();
            _bestFitAndTargetButtonsLayoutPanel.ResumeLayout();
        }

        /// <summary>
        /// Disables both arrays and the graph only when counsel is down on a non-simulated side.
        /// Otherwise the first array is enabled and the rest is recomputed from the manager, so a
        /// simulated side keeps working controls even in counsel mode.
        /// </summary>
        private void RefreshControlsAffectedByCounselButton(bool counselButtonIsDepressed)
        {
            if (counselButtonIsDepressed && !State.IsSideSimulated(State.CurrentSide))
            {
                for (int i = 0; i < _controlsAffectedByCounselButton.Length; i++)
                {
                    _controlsAffectedByCounselButton[i].Enabled = false;
                }
                for (int i = 0; i < _dataObjectControlsAffectedByCounselButton.Length; i++)
                {
                    _dataObjectControlsAffectedByCounselButton[i].Enabled = false;
                }

                CurrentInSituAudiometerManager.EnableGraphControl(false);
            }
            else
            {
                for (int i = 0; i < _controlsAffectedByCounselButton.Length; i++)
                {
                    _controlsAffectedByCounselButton[i].Enabled = true;
                }
                InitializeArrowButtonsEnabledState();
                UpdatePulsedCheckboxStates();
                RefreshEnabledStates();

                CurrentInSituAudiometerManager.EnableGraphControl(true);
            }
        }

        /// <summary>
        /// Any current side other than Left treats Left as the opposite side. The opposite graph is
        /// disabled and the current one enabled, and a side without a manager is skipped.
        /// </summary>
        private void DisableOppositeGraph()
        {
            Side oppositeSide = Side.Left;
            if (State.CurrentSide == Side.Left)
            {
                oppositeSide = Side.Right;
            }
            
            InSituAudiometerManager oppositeInSituAudiometerManager = GetInSituAudiometerManager(oppositeSide);
            if (oppositeInSituAudiometerManager != null)
            {
                oppositeInSituAudiometerManager.EnableGraphControl(false);
            }
            InSituAudiometerManager currentInSituAudiometerManager = CurrentInSituAudiometerManager;
            if (currentInSituAudiometerManager != null)
            {
                currentInSituAudiometerManager.EnableGraphControl(true);
            }
        }

        private void InitializeArrowButtonsEnabledState()
        {
            InSituAudiometerManager inSituAudiometerManager = CurrentInSituAudiometerManager;
            // The buttons are not set here: the manager raises EvaluateRangeAndCurveExtentReached,
            // and its handler applies the flags.
            inSituAudiometerManager.FireEventToEvaluateRangeAndCurveExtentReached();
        }

        /// <summary>
        /// Starts with all arrows enabled and clears each one whose limit flag is set. Example:
        /// OutsidePeakClipping alone disables both up and down but leaves left and right. Each
        /// button is written only when its value actually changes.
        /// </summary>
        private void UpdateArrowButtonsEnabledState(InSituAudiometerManager.TonePresentationRangeExtent rangeExtent, InSituAudiometerManager.CurveExtent curveExtent, InSituAudiometerManager.OutsideTonePresentationRange outsideRange)
        {
            bool upArrowButtonEnabled = true;
            bool downArrowButtonEnabled = true;
            bool rightArrowButtonEnabled = true;
            bool leftArrowButtonEnabled = true;

            if ((rangeExtent & InSituAudiometerManager.TonePresentationRangeExtent.AtTop) == InSituAudiometerManager.TonePresentationRangeExtent.AtTop ||
                (outsideRange & InSituAudiometerManager.OutsideTonePresentationRange.OutsideTone) == InSituAudiometerManager.OutsideTonePresentationRange.OutsideTone ||
                (outsideRange & InSituAudiometerManager.OutsideTonePresentationRange.OutsidePeakClipping) == InSituAudiometerManager.OutsideTonePresentationRange.OutsidePeakClipping ||
                (outsideRange & InSituAudiometerManager.OutsideTonePresentationRange.OutsideMosle) == InSituAudiometerManager.OutsideTonePresentationRange.OutsideMosle)
            {
                upArrowButtonEnabled = false;
            }
            if ((rangeExtent & InSituAudiometerManager.TonePresentationRangeExtent.AtBottom) == InSituAudiometerManager.TonePresentationRangeExtent.AtBottom ||
               (outsideRange & InSituAudiometerManager.OutsideTonePresentationRange.OutsideToneBottom) == InSituAudiometerManager.OutsideTonePresentationRange.OutsideToneBottom ||
               (outsideRange & InSituAudiometerManager.OutsideTonePresentationRange.OutsidePeakClipping) == InSituAudiometerManager.OutsideTonePresentationRange.OutsidePeakClipping ||
               (outsideRange & InSituAudiometerManager.OutsideTonePresentationRange.OutsideMosle) == InSituAudiometerManager.OutsideTonePresentationRange.OutsideMosle)
            {
                downArrowButtonEnabled = false;
            }
            if ((curveExtent & InSituAudiometerManager.CurveExtent.AtRight) == InSituAudiometerManager.CurveExtent.AtRight)
            {
                rightArrowButtonEnabled = false;
            }
            if ((curveExtent & InSituAudiometerManager.CurveExtent.AtLeft) == InSituAudiometerManager.CurveExtent.AtLeft)
            {
                leftArrowButtonEnabled = false;
            }

            if (_levelArrowGraphicButtonUp.Enabled != upArrowButtonEnabled)
            {
                _levelArrowGraphicButtonUp.Enabled = upArrowButtonEnabled;
            }
            if (_levelArrowGraphicButtonDown.Enabled != downArrowButtonEnabled)
            {
                _levelArrowGraphicButtonDown.Enabled = downArrowButtonEnabled;
            }
            if (_frequencyArrowGraphicButtonRight.Enabled != rightArrowButtonEnabled)
            {
                _frequencyArrowGraphicButtonRight.Enabled = rightArrowButtonEnabled;
            }
            if (_frequencyArrowGraphicButtonLeft.Enabled != leftArrowButtonEnabled)
            {
                _frequencyArrowGraphicButtonLeft.Enabled = leftArrowButtonEnabled;
            }
        }

        private void UpdateTonePresentationButtonEnabledState()
        {
            // Counsel mode blocks tone presentation outright; the manager is asked only when
            // counsel is off.
            bool enabled = !_counselGraphicToggleButton.Active;

            // The second check is to handle the case where two frequency
            // threshold entries are close to each other and limit the
            // tone generation to prevent the manual button from being
            // enabled. 
            if (enabled)
            {
                enabled = enabled && CurrentInSituAudiometerManager.AllowedToPresentTone();
            }

            _presentToneGraphicButton.Enabled = enabled;
        }

        private void UpdateCounselButtonEnabledState()
        {
            // Counselling is offered only when the current side is live or in synchronous cloud
            // fitting.
            _counselGraphicToggleButton.Enabled = CurrentInSituAudiometerManager.IsSideLiveOrSynchronousCloudFitting(State.CurrentSide);
        }

        /// <summary>
        /// Syncs Checked and visibility from the current manager. When the pulsed box with its
        /// margins is wider than the right arrow, which shares its column, the difference is added
        /// as left padding. Example: a 58-wide box with margins 3 and 3 next to a 40-wide arrow
        /// gives 24.
        /// </summary>
        private void UpdatePulsedCheckboxStates()
        {
            _checkBoxPulsed.Checked = CurrentInSituAudiometerManager.Pulsed; // Sets the default.

            int additionalPadding = 0;
            if (CurrentInSituAudiometerManager.IsPulsedToneGenerationSupported())
            {
                _checkBoxPulsed.Visible = true;
                if ((_checkBoxPulsed.Width + _checkBoxPulsed.Margin.Left + _checkBoxPulsed.Margin.Right) > _frequencyArrowGraphicButtonRight.Width)
                {
                    additionalPadding = (_checkBoxPulsed.Width + _checkBoxPulsed.Margin.Left + _checkBoxPulsed.Margin.Right) - _frequencyArrowGraphicButtonRight.Width;
                }
            }
            else
            {
                _checkBoxPulsed.Visible = false;
            }
            // Only the left and bottom padding are kept: left as computed, bottom unchanged, top
            // and right set to 0.
            _middleLayoutPanel.Padding = new Padding(additionalPadding, 0, 0, _middleLayoutPanel.Padding.Bottom);
        }

        /// <summary>
        /// Adds the Y axis and then the X axis to the side's list, creating the list on first use;
        /// RestoreAxes depends on that order.
        /// </summary>
        private void CacheAxes(Side side, GraphControl graph)
        {
            ArrayList axes = null;

            if (_cachedAxes.TryGetValue(side, out axes) == false)
            {
                axes = new ArrayList();
                _cachedAxes.Add(side, axes);
            }

            axes.Add(graph.YAxis);
            axes.Add(graph.XAxis);
        }

        /// <summary>
        /// Throws if Show never cached this side. Index 0 is read as the Y axis and index 1 as the
        /// X axis; when the count is not 2, new axes are added to the end of the list before they
        /// are read.
        /// </summary>
        private void RestoreAxes(Side side, GraphControl graph)
        {
            ArrayList axes = null;

            if (_cachedAxes.TryGetValue(side, out axes) == false)
            {
                throw new Exception("Axis cache doesn't contain a proper side");
            }

            if (axes.Count != 2)
            {
                axes.Add(new YAxis());
                axes.Add(new XAxis());
            }

            graph.YAxis = (YAxis)axes[0];
            graph.XAxis = (XAxis)axes[1];
        }

        private void UpdateBackgroundAudiogram()
        {
            if (_audiometerLeftAudiogramDecorator != null)
            {
                _audiometerLeftAudiogramDecorator.UpdateGrayCurve();
            }
            if (_audiometerRightAudiogramDecorator != null)
            {
                _audiometerRightAudiogramDecorator.UpdateGrayCurve();
            }

        }

        private static int Max(params int[] list)
        {
            if (list.Length == 0)
            {
                // This really should never happen.
                return 0;
            }

            int max = list[0];

            for (int i = 1; i < list.Length; i++)
            {
                if (list[i] > max)
                {
                    max = list[i];
                }
            }
            return max;
        }

        /// <summary>
        /// True when the side can show the view (FittingRange, or not full mode) and either
        /// HearingAidAcoustics is supported or the side is not an open ear.
        /// </summary>
        private bool IsInSituAvailable(SideContext sideContext)
        {
            //Open Ear is now deprecated in cloud fitting scenario, as it is fully managed by instrument,
            //which may cause of allowing access to features based on instrument for a user.
            bool fullMode = State.SupportsFeature(FittingFeatures.HearingAidAcoustics);
            return (sideContext.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.FittingRange) || !AppController.Instance.InspireIsInFullMode)
                   && (fullMode ||
                       (!fullMode && !sideContext.FittingInstrument.AcousticPlumbingSideManager.IsOpenEar));
        }

        /// <summary>
        /// Like IsInSituAvailable but ignoring open ear: it decides whether the side can be
        /// selected, not whether its decorator is enabled.
        /// </summary>
        private bool IsInSituViewAvailable(SideContext sideContext)
        {
            return sideContext.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.FittingRange) || !AppController.Instance.InspireIsInFullMode;
        }

        /// <summary>
        /// Sides outside SupportedSide are hidden; an included side is shown only when its
        /// instrument supports FittingRange or the app is not in full mode.
        /// </summary>
        private bool ShouldShowGraph(Side side)
        {
            SideHelper helper = new SideHelper(State.SupportedSide);
            if(!helper.IsSideIncluded(side))
            {
                return false;
            }

            FittingInstrument instrument = State.FittingDataManager.GetInstrument(side);
            return instrument.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.FittingRange) || !AppController.Instance.InspireIsInFullMode;
        }

        protected void UpdateSimulatedLiveState()
        {
            var leftIsLiveSim = State.LeftContext.ContextInitializeCondition == FittingInstrumentSource.Live;

            var rightIsValid = State.RightContext.IsValidContext;
            var rightIsDefaultSim = false;
            if (rightIsValid)
            {
                rightIsDefaultSim = State.RightContext.ContextInitializeCondition == FittingInstrumentSource.ChosenFromSimulation;
            }

            var leftIsValid = State.LeftContext.IsValidContext;
            var leftIsDefaultSim = false;
            if (leftIsValid)
            {
                leftIsDefaultSim = State.LeftContext.ContextInitializeCondition == FittingInstrumentSource.ChosenFromSimulation;
            }
        }
        #endregion

        #region properties
        /// <summary>
        /// Resolves the manager for State.CurrentSide, which may be null for a side that was not
        /// set up; Binaural or None throws.
        /// </summary>
        private InSituAudiometerManager CurrentInSituAudiometerManager
        {
            get
            {
                switch (State.CurrentSide)
                {
                    case Side.Left:
                        {
                            return _inSituAudiometerLeftManager;
                        }
                    case Side.Right:
                        {
                            return _inSituAudiometerRightManager;
                        }
                    default:
                        {
                            throw new Exception("Unsupported side for current InSituAudiometerManager");
                        }
                }
            }
        }
        /// <summary>
        /// Same mapping as CurrentInSituAudiometerManager but for an explicit side; any side other
        /// than Left or Right throws.
        /// </summary>
        private InSituAudiometerManager GetInSituAudiometerManager(Side side)
        {
            if (Side.Left == side)
            {
                return _inSituAudiometerLeftManager;
            }
            else if (Side.Right == side)
            {
                return _inSituAudiometerRightManager;
            }
            else
            {
                throw new Exception("Specified side is not supported by GetInSituAudiometerManager");
            }
        }

        /// <summary>
        /// Best fit and update targets follow the current manager's flags; with a non-monaural side
        /// the buttons keep their state.
        /// </summary>
        private void RefreshEnabledStates()
        {
            if (State.CurrentSide == Side.Left ||
                State.CurrentSide == Side.Right)
            {
                _roundedButtonBestFit.Enabled = CurrentInSituAudiometerManager.BestFitEnabled;
                _roundedButtonUpdateTargets.Enabled = CurrentInSituAudiometerManager.ChangeTargetsEnabled;
            }
        }

        /// <summary>
        /// Decorates or undecorates both speech-banana overlays together, skipping any side that
        /// has none.
        /// </summary>
        private void UpdateSpeechBananaDisplay()
        {
            if (_displaySpeechBananaCheckBox.Checked)
            {
                if (_speechBananaLeftDecorator != null)
                {
                    _speechBananaLeftDecorator.Decorate(true);
                }
                if (_speechBananaRightDecorator != null)
                {
                    _speechBananaRightDecorator.Decorate(true);
                }
            }
            else
            {
                if (_speechBananaLeftDecorator != null)
                {
                    _speechBananaLeftDecorator.UnDecorate(true);
                }
                if (_speechBananaRightDecorator != null)
                {
                    _speechBananaRightDecorator.UnDecorate(true);
                }
            }
        }

        /// <summary>
        /// Same pattern as the speech banana for the common-sound icons, driven by its own check
        /// box.
        /// </summary>
        private void UpdateCommonSoundsDisplay()
        {
            if (_displayCommonSoundsCheckBox.Checked)
            {
                if (_commonSoundsLeftDecorator != null)
                {
                    _commonSoundsLeftDecorator.Decorate(true);
                }
                if (_commonSoundsRightDecorator != null)
                {
                    _commonSoundsRightDecorator.Decorate(true);
                }
            }
            else
            {
                if (_commonSoundsLeftDecorator != null)
                {
                    _commonSoundsLeftDecorator.UnDecorate(true);
                }
                if (_commonSoundsRightDecorator != null)
                {
                    _commonSoundsRightDecorator.UnDecorate(true);
                }
            }
        }

        /// <summary>
        /// Casts the shared graph decorator on each access; a decorator of another type raises
        /// InvalidCastException.
        /// </summary>
        private LegacyMainGraphDecoratorBase LegacyMainGraphDecorator
        {
            get { return (LegacyMainGraphDecoratorBase)_MainGraphDecorator; }
        }

        /// <summary>
        /// Looked up on each access, so it follows an instrument replaced after a binaural change.
        /// </summary>
        private MuteSideManager LeftMuteSideManager
        {
            get { return State.FittingDataManager.GetInstrument(Side.Left).MuteSideManager; }
        }

        private MuteSideManager RightMuteSideManager
        {
            get { return State.FittingDataManager.GetInstrument(Side.Right).MuteSideManager; }
        }

        /// <summary>
        /// Base disposal runs first, then the audiogram and binaural instrument handlers are
        /// detached; the flag is cleared so they are not detached twice.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            State.FittingDataManager.BackgroundInSituAudiogramChanged -= FittingDataManager_BackgroundInSituAudiogramChanged;

            if (_listeningForBinauralInstrumentChanged)
            {
                _listeningForBinauralInstrumentChanged = false;
                State.FittingDataManager.RightInstrumentChanged -= FittingDataManager_BinauralInstrumentChanged;
                State.FittingDataManager.LeftInstrumentChanged -= FittingDataManager_BinauralInstrumentChanged;
            }
        }
        #endregion
    }
}
