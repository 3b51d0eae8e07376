/*
 * Runs a small strip of buttons beside a graph that shows or hides the real-time view, pauses and
 * resumes it, takes snapshot and over-time captures, and opens three option balloons. The enabled
 * and visible state of every button is recomputed from the presentation mediator, the capture
 * manager's real-time manager and the fitting model whenever one of their events fires. Mediator
 * presentation events and the model's side event stay subscribed from construction until Dispose.
 * Capture, pause and polling events are attached only while the panel is created and visible.
 * Whenever code sets a toggle button's Active state itself, it first detaches that button's
 * Toggled handler so the change is not handled as a user action.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using Zenrovio.DataTracking;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Controls.General;
using Zenrovio.Inspire.Controls.ListBoxBalloonWindow;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.GlobalResources.Providers;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Shared.Controls.Widgets;

namespace Zenrovio.Inspire.Main.RealTimeCapture
{
    /// <summary>
    /// The panel takes no part in capturing itself; every action is forwarded to the capture
    /// manager or the presentation mediator, and the panel only mirrors their state back onto the
    /// buttons.
    /// </summary>
    public class RealTimeMidGraphPanel : UserControl
    {
        // Private Fields
        private PFSToolTip _ToolTip;
        private RealTimeCaptureManager _RealTimeCaptureManager;
        private RealTimePresentationMediator _RealTimePresentationMediator;
        private FittingModel _Model;
        /// <summary>
        /// True while the handlers in BindToEvents are attached, so repeated create and visibility
        /// changes never subscribe the same handler twice.
        /// </summary>
        private bool _BoundToEvents;
        /// <summary>
        /// Set for as long as the too-many-captures message box is open, so a nested CanCapture
        /// call during that modal box does not open a second one.
        /// </summary>
        private bool _ShowingTooManyCapturesMessage;
        /// <summary>
        /// The three balloon wrappers share the mediator's display manager and differ only in the
        /// balloon type they show.
        /// </summary>
        private RealTimeBalloonWrapper<RealTimeViewsBalloon> _RealTimeViewsBalloonWrapper;
        private RealTimeBalloonWrapper<RealTimeDisplaysBalloon> _RealTimeDisplaysBalloonWrapper;
        private RealTimeBalloonWrapper<RealTimeCapturesBalloon> _RealTimeCapturesBalloonWrapper;

        // Designer Fields
        private IContainer components;
        private ResourceContextChooser resourceContextChooser;
        private ControlThemeProvider controlThemeProvider;
        private GraphicButton RealTimeCaptureViewOptionsButton;
        private GraphicButton RealTimeCaptureDisplayOptionsButton;
        private GraphicToggleButton RealTimeDisplayButton;
        private GraphicButton RealTimePlayPauseButton;
        private GraphicButton RealTimeCaptureSnapshotButton;
        private GraphicToggleButton RealTimeCaptureOverTimeButton;
        private GraphicButton RealTimeCaptureDisplayCurvesButton;

        // Constructors
        public RealTimeMidGraphPanel(RealTimeCaptureManager realTimeCaptureManager, RealTimePresentationMediator realTimePresentationMediator, FittingModel model)
        {
            // Must run first, because the buttons used by the subscriptions below are created
            // there; without it the Toggled subscription would throw a NullReferenceException.
            InitializeComponent();

            _RealTimeCaptureManager = realTimeCaptureManager;
            _RealTimePresentationMediator = realTimePresentationMediator;
            _Model = model;
            // The current side decides which ear counts as having a live instrument in
            // RefreshCaptureSpecificControlEnable, so a side change re-evaluates the buttons.
            _Model.SideChanged += _Model_SideChanged;

            _RealTimeViewsBalloonWrapper = new RealTimeBalloonWrapper<RealTimeViewsBalloon>(realTimePresentationMediator.RealTimeDisplayManager);
            _RealTimeDisplaysBalloonWrapper = new RealTimeBalloonWrapper<RealTimeDisplaysBalloon>(realTimePresentationMediator.RealTimeDisplayManager);
            _RealTimeCapturesBalloonWrapper = new RealTimeBalloonWrapper<RealTimeCapturesBalloon>(realTimePresentationMediator.RealTimeDisplayManager);

            // This button's Toggled handler is wired here, while the over-time button's handler is
            // wired in InitializeComponent.
            RealTimeDisplayButton.Toggled += RealTimeDisplayButton_Toggled;

            // These three mediator subscriptions last for the panel's lifetime and are removed
            // only in Dispose, unlike the ones in BindToEvents.
            _RealTimePresentationMediator.RealTimePresentationAvailableChanged += new EventHandler(RealTimePresentationMediator_RealTimePresentationAvailableChanged);
            _RealTimePresentationMediator.RealTimeViewPresentedChanged += new EventHandler(RealTimePresentationMediator_RealTimeViewPresentedChanged);
            _RealTimePresentationMediator.RealTimeIgnoredChanged += RealTimePresentationMediator_RealTimeIgnoredChanged;
        }

        // Public Properties
        private GraphicToggleButton RealTimeDisplayToggleButton
        {
            get { return this.RealTimeDisplayButton; }
        }

        /// <summary>
        /// Setting a tooltip provider assigns texts to six buttons at once; the play/pause text is
        /// left to RefreshPlayPauseToolTip because it changes with the paused state. Assigning null
        /// only stores null.
        /// </summary>
        public PFSToolTip ToolTip
        {
            get
            {
                return _ToolTip;
            }

            set
            {
                _ToolTip = value;

                if (_ToolTip != null)
                {
                    _ToolTip.SetToolTip(this.RealTimeDisplayButton, UITranslator.GetString(InspireStringEnums.InspireStringKeys.RealTimeToggleShowText));
                    _ToolTip.SetToolTip(this.RealTimeCaptureSnapshotButton, UITranslator.GetString(InspireStringEnums.InspireStringKeys.RealTimeCaptureSnapshotToolTip));
                    _ToolTip.SetToolTip(this.RealTimeCaptureOverTimeButton, UITranslator.GetString(InspireStringEnums.InspireStringKeys.RealTimeCaptureOverTimeToolTip));
                    _ToolTip.SetToolTip(this.RealTimeCaptureDisplayCurvesButton, UITranslator.GetString(InspireStringEnums.InspireStringKeys.FittingToolMenu_RealTimeDataCurves_Text));
                    _ToolTip.SetToolTip(this.RealTimeCaptureDisplayOptionsButton, UITranslator.GetString(InspireStringEnums.InspireStringKeys.FittingToolMenu_RealTimeDisplayOptions_Text));
                    _ToolTip.SetToolTip(this.RealTimeCaptureViewOptionsButton, UITranslator.GetString(InspireStringEnums.InspireStringKeys.FittingToolMenu_RealTimeViews_Text));
                }
            }
        }

        // Protected Methods
        protected override void OnCreateControl()
        {
            // Binding and refreshing here gives the buttons their correct initial state before the
            // first paint.
            BindToEvents();
            UpdateRealTimeDisplayPanel();

            // Each balloon wrapper is given the same button that opens its balloon in the click
            // handlers below.
            _RealTimeViewsBalloonWrapper.AddSafeLandingControl(RealTimeCaptureViewOptionsButton);
            _RealTimeDisplaysBalloonWrapper.AddSafeLandingControl(RealTimeCaptureDisplayOptionsButton);
            _RealTimeCapturesBalloonWrapper.AddSafeLandingControl(RealTimeCaptureDisplayCurvesButton);

            base.OnCreateControl();
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            // When the panel is shown again, it rebinds and refreshes so it catches up with any
            // changes missed while it was hidden.
            if (this.Visible)
            {
                BindToEvents();
                UpdateRealTimeDisplayPanel();
            }
            else
            {
                // A hidden panel stops listening for capture, pause and polling changes, so it
                // does no button work while it is not visible.
                UnbindFromEvents();
            }

            base.OnVisibleChanged(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _Model.SideChanged -= _Model_SideChanged;

                // Removal with a new EventHandler instance works because delegates compare equal
                // when their target and method match.
                _RealTimePresentationMediator.RealTimePresentationAvailableChanged -= new EventHandler(RealTimePresentationMediator_RealTimePresentationAvailableChanged);
                _RealTimePresentationMediator.RealTimeViewPresentedChanged -= new EventHandler(RealTimePresentationMediator_RealTimeViewPresentedChanged);
                _RealTimePresentationMediator.RealTimeIgnoredChanged -= RealTimePresentationMediator_RealTimeIgnoredChanged;

                if (components != null)
                    components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Idempotent: a second call while already bound returns at once.
        /// </summary>
        private void BindToEvents()
        {
            if (_BoundToEvents)
                return;

            _BoundToEvents = true;

            _RealTimeCaptureManager.CaptureOverTimeActiveChanged += new EventHandler(RealTimeCaptureManager_CaptureOverTimeActiveChanged);
            _RealTimePresentationMediator.RealTimeViewPausedChanged += new EventHandler(RealTimePresentationMediator_RealTimeViewPausedChanged);
            _RealTimeCaptureManager.RealTimeManager.RealTimeForFittingRequestChanged += new EventHandler(RealTimeManager_RealTimeForFittingRequestChanged);
            _RealTimeCaptureManager.RealTimeManager.RealTimeCurrentPollingChanged += new EventHandler(RealTimeManager_RealTimeCurrentPollingChanged);
        }

        /// <summary>
        /// Idempotent mirror of BindToEvents, and safe to call when nothing is bound.
        /// </summary>
        private void UnbindFromEvents()
        {
            if (!_BoundToEvents)
                return;

            _BoundToEvents = false;

            _RealTimeCaptureManager.CaptureOverTimeActiveChanged -= new EventHandler(RealTimeCaptureManager_CaptureOverTimeActiveChanged);
            _RealTimePresentationMediator.RealTimeViewPausedChanged -= new EventHandler(RealTimePresentationMediator_RealTimeViewPausedChanged);
            _RealTimeCaptureManager.RealTimeManager.RealTimeForFittingRequestChanged -= new EventHandler(RealTimeManager_RealTimeForFittingRequestChanged);
            _RealTimeCaptureManager.RealTimeManager.RealTimeCurrentPollingChanged -= new EventHandler(RealTimeManager_RealTimeCurrentPollingChanged);
        }

        private void _Model_SideChanged(object sender, EventArgs e)
        {
            RefreshCaptureSpecificControlEnable();
        }

        // Event Handlers
        private void RealTimeCaptureManager_CaptureOverTimeActiveChanged(object sender, EventArgs e)
        {
            // Detaching first keeps this sync from calling SetCaptureOverTimeActive again, which
            // would flip the manager's state back.
            RealTimeCaptureOverTimeButton.Toggled -= new EventHandler(RealTimeCaptureOverTimeButton_Toggled);
            RealTimeCaptureOverTimeButton.Active = _RealTimeCaptureManager.IsCaptureOverTimeActive;
            RealTimeCaptureOverTimeButton.Toggled += new EventHandler(RealTimeCaptureOverTimeButton_Toggled);
        }

        private void RealTimePresentationMediator_RealTimeViewPausedChanged(object sender, EventArgs e)
        {
            RefreshPlayPauseIndicators();
        }

        private void RealTimeManager_RealTimeForFittingRequestChanged(object sender, EventArgs e)
        {
            RefreshCaptureSpecificControlEnable();
        }

        private void RealTimeManager_RealTimeCurrentPollingChanged(object sender, EventArgs e)
        {
            RefreshCaptureSpecificControlEnable();
        }

        // Private Methods
        private void UpdateRealTimeDisplayPanel()
        {
            // The display toggle can be disabled while it still shows as active, because Enabled
            // and Active come from two separate mediator flags.
            RealTimeDisplayButton.Enabled = _RealTimePresentationMediator.IsRealTimePresentationAvailable;

            RealTimeDisplayButton.Toggled -= new EventHandler(RealTimeDisplayButton_Toggled);
            RealTimeDisplayButton.Active = _RealTimePresentationMediator.IsRealTimeViewPresented;
            RealTimeDisplayButton.Toggled += new EventHandler(RealTimeDisplayButton_Toggled);

            // The capture buttons depend on whether the view is presented, so they must be
            // refreshed after the toggle changes.
            RefreshCaptureSpecificControlEnable();
        }

        private void RefreshCaptureSpecificControlEnable()
        {
            // The chained assignment shows or hides the six capture-related buttons together; the
            // display toggle is not part of it.
            RealTimeCaptureSnapshotButton.Visible = RealTimeCaptureOverTimeButton.Visible = RealTimePlayPauseButton.Visible = RealTimeCaptureDisplayCurvesButton.Visible = RealTimeCaptureViewOptionsButton.Visible = RealTimeCaptureDisplayOptionsButton.Visible = _RealTimePresentationMediator.IsRealTimeViewPresented;

            if (_RealTimePresentationMediator.IsRealTimeViewPresented)
            {
                bool realTimeCurrentlyPollingForUser = _RealTimeCaptureManager.RealTimeManager.IsRealTimeCurrentlyPolling(Side.UserPref);
                bool isCompatibleDataSourceSelected = _RealTimeCaptureManager.RealTimeManager.IsInstrumentSourceValidForRealTime(Side.Left) ||
                                                      _RealTimeCaptureManager.RealTimeManager.IsInstrumentSourceValidForRealTime(Side.Right);
                // Because && binds tighter than ||, a side counts only when it is both included in
                // the current side and connected to a live instrument. For example, with only Left
                // included and only Right live, the result is false.
                bool isInstrumentAppropriateForFitting = _Model.CurrentSide.IsSideIncluded(Side.Left) && _RealTimeCaptureManager.RealTimeManager.IsInstrumentConnectedWithLiveInstrument(Side.Left) ||
                                                         _Model.CurrentSide.IsSideIncluded(Side.Right) && _RealTimeCaptureManager.RealTimeManager.IsInstrumentConnectedWithLiveInstrument(Side.Right);
                // Play/pause needs a compatible source on either ear, a live instrument on an
                // included ear, and real time not being ignored.
                RealTimePlayPauseButton.Enabled = isCompatibleDataSourceSelected && isInstrumentAppropriateForFitting && !_RealTimePresentationMediator.IsRealTimeIgnored;

                if (_RealTimePresentationMediator.IsRealTimeIgnored == false && realTimeCurrentlyPollingForUser)
                {
                    // Inside this branch the right-hand value is always true, so all five buttons
                    // are enabled. The call below may then disable snapshot and over-time again if
                    // the view is paused.
                    RealTimeCaptureViewOptionsButton.Enabled =
                        RealTimeCaptureDisplayOptionsButton.Enabled =
                        RealTimeCaptureDisplayCurvesButton.Enabled =
                        RealTimeCaptureSnapshotButton.Enabled =
                        RealTimeCaptureOverTimeButton.Enabled = realTimeCurrentlyPollingForUser;

                    RefreshPlayPauseIndicators();
                }
                else
                {
                    // When real time is ignored or not polling, the display-options and curves
                    // buttons stay usable. The other three follow polling, so an ignored but still
                    // polling feed keeps them enabled, and play/pause indicators are not
                    // refreshed.
                    RealTimeCaptureDisplayOptionsButton.Enabled =
                        RealTimeCaptureDisplayCurvesButton.Enabled = true;

                    RealTimeCaptureViewOptionsButton.Enabled =
                        RealTimeCaptureSnapshotButton.Enabled =
                        RealTimeCaptureOverTimeButton.Enabled = realTimeCurrentlyPollingForUser;
                }
            }
        }

        private bool IsActiveFeed()
        {
            // A feed counts as active only if the display toggle is on and the user-preferred side
            // is polling. Only CanCapture uses this check, to choose which message to show.
            return RealTimeDisplayButton.Active && _RealTimeCaptureManager.RealTimeManager.IsRealTimeCurrentlyPolling(Side.UserPref);
        }

        private void RefreshPlayPauseIndicators()
        {
            // The button shows the action a click will take: Continue while paused and Pause while
            // running. Captures are blocked while paused.
            if (_RealTimePresentationMediator.RealTimeViewPaused)
            {
                ThemeManager.Instance.ApplyTheme(RealTimePlayPauseButton, ButtonTheme.RealTimeContinue);
                RealTimeCaptureOverTimeButton.Enabled = false;
                RealTimeCaptureSnapshotButton.Enabled = false;
            }
            else
            {
                ThemeManager.Instance.ApplyTheme(RealTimePlayPauseButton, ButtonTheme.RealTimePause);
                RealTimeCaptureOverTimeButton.Enabled = true;
                RealTimeCaptureSnapshotButton.Enabled = true;
            }

            // A theme change alone does not repaint the button, so Invalidate forces the new image
            // to be drawn.
            RealTimePlayPauseButton.Invalidate();
            RefreshPlayPauseToolTip();
        }

        private void RefreshPlayPauseToolTip()
        {
            // Without a tooltip provider there is nothing to update.
            if (this.ToolTip == null)
                return;

            if (!_RealTimePresentationMediator.RealTimeViewPaused)
                this.ToolTip.SetToolTip(this.RealTimePlayPauseButton, UITranslator.GetString(InspireStringEnums.InspireStringKeys.RealTimePause));
            else
                this.ToolTip.SetToolTip(this.RealTimePlayPauseButton, UITranslator.GetString(InspireStringEnums.InspireStringKeys.RealTimeContinue));
        }

        private void RealTimePlayPauseButton_Click(object sender, EventArgs e)
        {
            // The click only flips the mediator flag; the button's look is updated through the
            // RealTimeViewPausedChanged handler while bound.
            _RealTimePresentationMediator.RealTimeViewPaused = !_RealTimePresentationMediator.RealTimeViewPaused;
        }

        private void RealTimeCaptureSnapshotButton_Click(object sender, EventArgs e)
        {
            if (CanCapture())
            {
                // The driver can be null, in which case nothing is captured and no tracking event
                // is recorded.
                RealTimeCaptureDriver driver = _RealTimeCaptureManager.GetNewCaptureDriver(RealTimeCaptureGraphics.GetRealTimeCapturePreconditions());

                if (driver != null)
                {
                    TrackData.SpeechMappingRealTimeCurvesCaptured("Snapshot");
                    driver.CaptureSnapshot();
                }
            }
        }

        private bool CanCapture()
        {
            // Asks whether one more capture fits. A message is shown on refusal, but the result is
            // returned either way.
            bool canCapture = _RealTimeCaptureManager.CanCaptureAdditional(1);

            if (!canCapture && !_ShowingTooManyCapturesMessage)
            {
                _ShowingTooManyCapturesMessage = true;

                // The text depends on whether the feed is live: the live case formats a number
                // into a note, and the other case uses a fixed warning.
                if (IsActiveFeed())
                {
                    string message = string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys.RealTimeTooManyCapturesNoteMessage), 20.ToString(CultureInfo.CurrentCulture));
                    SimpleCustomWpfMessageBox.Show(message, string.Empty, MessageBoxButtons.OK, CustomMessageBoxIcon.Information, "", null);
                }
                else
                {
                    SimpleCustomWpfMessageBox.Show(UITranslator.GetString(InspireStringEnums.InspireStringKeys.RealTimeTooManyCapturesNotRealTimeWarningMessage), string.Empty, MessageBoxButtons.OK, CustomMessageBoxIcon.Information, "", null);
                }

                // Show blocks until the box closes, so the guard is cleared only after the user
                // dismisses it.
                _ShowingTooManyCapturesMessage = false;
            }

            return canCapture;
        }

        /// <summary>
        /// By the time this runs, the user's click has already flipped the button. The manager's
        /// later change event brings the button back in line with the real state.
        /// </summary>
        private void RealTimeCaptureOverTimeButton_Toggled(object sender, EventArgs e)
        {
            if (!_RealTimeCaptureManager.IsCaptureOverTimeActive && !CanCapture())
            {
                RealTimeCaptureOverTimeButton.Toggled -= new EventHandler(RealTimeCaptureOverTimeButton_Toggled);
                // Starting is refused when there is no room, so the button is switched back off
                // without running this handler again.
                RealTimeCaptureOverTimeButton.Active = false;
                RealTimeCaptureOverTimeButton.Toggled += new EventHandler(RealTimeCaptureOverTimeButton_Toggled);
            }
            else
            {
                // This branch handles both starting and stopping, so the tracking call is recorded
                // for either direction.
                TrackData.SpeechMappingRealTimeCurvesCaptured("Over Time");
                _RealTimeCaptureManager.SetCaptureOverTimeActive(!_RealTimeCaptureManager.IsCaptureOverTimeActive, RealTimeCaptureGraphics.GetRealTimeCapturePreconditions());
            }
        }

        private void RealTimeDisplayButton_Toggled(object sender, EventArgs e)
        {
            IFittingView activeView = AppController.Instance.ActiveView as IFittingView;

            // In the analysis-capture view the real-time view cannot be turned off: the mediator
            // is forced to presented and the button is pushed back to active.
            if (activeView != null && activeView.IsViewType(FittingViewType.FittingAnalysisCapture))
            {
                _RealTimePresentationMediator.IsRealTimeViewPresented = true;
                RealTimeDisplayButton.Active = _RealTimePresentationMediator.IsRealTimeViewPresented;
            }
            else
                _RealTimePresentationMediator.IsRealTimeViewPresented = RealTimeDisplayButton.Active;
        }

        private void RealTimePresentationMediator_RealTimeIgnoredChanged(object sender, EventArgs e)
        {
            // Ignoring real time pauses a running view and remembers that the pause was automatic.
            // A view the user had already paused is left as it was and not marked.
            if (_RealTimePresentationMediator.IsRealTimeIgnored)
            {
                //only remember the state if it was false
                if (_RealTimePresentationMediator.RealTimeViewPaused == false)
                {
                    _RealTimePresentationMediator.RealTimeViewPaused = true;
                    WasRealTimePausedAutomatically = true;
                }
            }
            else
            {
                // Resumes only a pause this handler made itself. For example, a manual pause
                // followed by ignore and un-ignore stays paused, because the flag was never set.
                if (_RealTimePresentationMediator.RealTimeViewPaused && WasRealTimePausedAutomatically)
                {
                    _RealTimePresentationMediator.RealTimeViewPaused = false;
                    WasRealTimePausedAutomatically = false;
                }
            }

            // The enable state depends on the ignored flag, so it is recomputed after the pause
            // change.
            RefreshCaptureSpecificControlEnable();
        }

        /// <summary>
        /// Public, so other code can read or clear the automatic-pause mark, which changes whether
        /// un-ignoring resumes the view.
        /// </summary>
        public bool WasRealTimePausedAutomatically { get; set; }

        /// <summary>
        /// Presented and available both feed UpdateRealTimeDisplayPanel, so either change refreshes
        /// the toggle and the capture buttons.
        /// </summary>
        private void RealTimePresentationMediator_RealTimeViewPresentedChanged(object sender, EventArgs e)
        {
            UpdateRealTimeDisplayPanel();
        }

        private void RealTimePresentationMediator_RealTimePresentationAvailableChanged(object sender, EventArgs e)
        {
            UpdateRealTimeDisplayPanel();
        }

        /// <summary>
        /// Each options button opens its own balloon, anchored to that button.
        /// </summary>
        private void RealTimeCaptureViewOptionsButton_Click(object sender, EventArgs e)
        {
            _RealTimeViewsBalloonWrapper.ShowBalloon(RealTimeCaptureViewOptionsButton);
        }

        private void RealTimeCaptureDisplayOptionsButton_Click(object sender, EventArgs e)
        {
            _RealTimeDisplaysBalloonWrapper.ShowBalloon(RealTimeCaptureDisplayOptionsButton);
        }

        private void RealTimeCaptureDisplayCurvesButton_Click(object sender, EventArgs e)
        {
            _RealTimeCapturesBalloonWrapper.ShowBalloon(RealTimeCaptureDisplayCurvesButton);
        }

        /// <summary>
        /// The display toggle's visibility is fixed once here from the application's full-mode
        /// flag. Play/pause starts with the Continue theme until RefreshPlayPauseIndicators sets
        /// the real one. The panel is 70 by 139 with fixed positions and no auto-scaling.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            GraphicButtonTheme viewOptionsTheme = new GraphicButtonTheme();
            GraphicButtonTheme displayOptionsTheme = new GraphicButtonTheme();
            GraphicButtonTheme displayTheme = new GraphicButtonTheme();
            GraphicButtonTheme playPauseTheme = new GraphicButtonTheme();
            GraphicButtonTheme snapshotTheme = new GraphicButtonTheme();
            GraphicButtonTheme overTimeTheme = new GraphicButtonTheme();
            GraphicButtonTheme displayCurvesTheme = new GraphicButtonTheme();
            this.resourceContextChooser = new ResourceContextChooser(this.components);
            this.controlThemeProvider = new ControlThemeProvider(this.components);
            this.RealTimeCaptureViewOptionsButton = new GraphicButton();
            this.RealTimeCaptureDisplayOptionsButton = new GraphicButton();
            this.RealTimeDisplayButton = new GraphicToggleButton();
            this.RealTimePlayPauseButton = new GraphicButton();
            this.RealTimeCaptureSnapshotButton = new GraphicButton();
            this.RealTimeCaptureOverTimeButton = new GraphicToggleButton();
            this.RealTimeCaptureDisplayCurvesButton = new GraphicButton();
            this.SuspendLayout();
            //
            // RealTimeCaptureViewOptionsButton
            //
            this.RealTimeCaptureViewOptionsButton.AllowDrop = true;
            this.RealTimeCaptureViewOptionsButton.BackColor = Color.Transparent;
            this.RealTimeCaptureViewOptionsButton.Location = new Point(0, 101);
            this.RealTimeCaptureViewOptionsButton.Margin = new Padding(0, 0, 4, 3);
            this.RealTimeCaptureViewOptionsButton.Name = "RealTimeCaptureViewOptionsButton";
            this.RealTimeCaptureViewOptionsButton.OverlayImageLocation = new Point(0, 0);
            this.RealTimeCaptureViewOptionsButton.OverlayImageSize = new Size(0, 0);
            this.RealTimeCaptureViewOptionsButton.ScaleImage = false;
            this.RealTimeCaptureViewOptionsButton.Selectable = false;
            this.RealTimeCaptureViewOptionsButton.Size = new Size(23, 35);
            this.RealTimeCaptureViewOptionsButton.TabIndex = 4;
            viewOptionsTheme.ButtonTheme = ButtonTheme.RealTimeViewOptions;
            this.controlThemeProvider.SetTheme(this.RealTimeCaptureViewOptionsButton, viewOptionsTheme);
            this.RealTimeCaptureViewOptionsButton.UseVisualStyleBackColor = false;
            this.RealTimeCaptureViewOptionsButton.Click += new EventHandler(this.RealTimeCaptureViewOptionsButton_Click);
            //
            // RealTimeCaptureDisplayOptionsButton
            //
            this.RealTimeCaptureDisplayOptionsButton.AllowDrop = true;
            this.RealTimeCaptureDisplayOptionsButton.BackColor = Color.Transparent;
            this.RealTimeCaptureDisplayOptionsButton.Location = new Point(47, 101);
            this.RealTimeCaptureDisplayOptionsButton.Margin = new Padding(4, 0, 0, 3);
            this.RealTimeCaptureDisplayOptionsButton.Name = "RealTimeCaptureDisplayOptionsButton";
            this.RealTimeCaptureDisplayOptionsButton.OverlayImageLocation = new Point(0, 0);
            this.RealTimeCaptureDisplayOptionsButton.OverlayImageSize = new Size(0, 0);
            this.RealTimeCaptureDisplayOptionsButton.ScaleImage = false;
            this.RealTimeCaptureDisplayOptionsButton.Selectable = false;
            this.RealTimeCaptureDisplayOptionsButton.Size = new Size(23, 35);
            this.RealTimeCaptureDisplayOptionsButton.TabIndex = 5;
            displayOptionsTheme.ButtonTheme = ButtonTheme.RealTimeDisplayOptions;
            this.controlThemeProvider.SetTheme(this.RealTimeCaptureDisplayOptionsButton, displayOptionsTheme);
            this.RealTimeCaptureDisplayOptionsButton.UseVisualStyleBackColor = false;
            this.RealTimeCaptureDisplayOptionsButton.Click += new EventHandler(this.RealTimeCaptureDisplayOptionsButton_Click);
            //
            // RealTimeDisplayButton
            //
            this.RealTimeDisplayButton.AllowDrop = true;
            this.RealTimeDisplayButton.BackColor = Color.Transparent;
            this.RealTimeDisplayButton.Location = new Point(14, 0);
            this.RealTimeDisplayButton.Margin = new Padding(3, 3, 3, 8);
            this.RealTimeDisplayButton.Name = "RealTimeDisplayButton";
            this.RealTimeDisplayButton.OverlayImageLocation = new Point(0, 0);
            this.RealTimeDisplayButton.OverlayImageSize = new Size(0, 0);
            this.RealTimeDisplayButton.ScaleImage = false;
            this.RealTimeDisplayButton.Selectable = true;
            this.RealTimeDisplayButton.Size = new Size(45, 45);
            this.RealTimeDisplayButton.TabIndex = 0;
            displayTheme.ButtonTheme = ButtonTheme.RealTimeToggle;
            this.controlThemeProvider.SetTheme(this.RealTimeDisplayButton, displayTheme);
            this.RealTimeDisplayButton.UseVisualStyleBackColor = false;
            this.RealTimeDisplayButton.Visible = AppController.Instance.InspireIsInFullMode;
            //
            // RealTimePlayPauseButton
            //
            this.RealTimePlayPauseButton.AllowDrop = true;
            this.RealTimePlayPauseButton.BackColor = Color.Transparent;
            this.RealTimePlayPauseButton.Location = new Point(0, 78);
            this.RealTimePlayPauseButton.Margin = new Padding(0, 0, 0, 5);
            this.RealTimePlayPauseButton.Name = "RealTimePlayPauseButton";
            this.RealTimePlayPauseButton.OverlayImageLocation = new Point(0, 0);
            this.RealTimePlayPauseButton.OverlayImageSize = new Size(0, 0);
            this.RealTimePlayPauseButton.ScaleImage = false;
            this.RealTimePlayPauseButton.Selectable = false;
            this.RealTimePlayPauseButton.Size = new Size(70, 26);
            this.RealTimePlayPauseButton.TabIndex = 3;
            playPauseTheme.ButtonTheme = ButtonTheme.RealTimeContinue;
            this.controlThemeProvider.SetTheme(this.RealTimePlayPauseButton, playPauseTheme);
            this.RealTimePlayPauseButton.UseVisualStyleBackColor = false;
            this.RealTimePlayPauseButton.Click += new EventHandler(this.RealTimePlayPauseButton_Click);
            //
            // RealTimeCaptureSnapshotButton
            //
            this.RealTimeCaptureSnapshotButton.AllowDrop = true;
            this.RealTimeCaptureSnapshotButton.BackColor = Color.Transparent;
            this.RealTimeCaptureSnapshotButton.Location = new Point(0, 46);
            this.RealTimeCaptureSnapshotButton.Margin = new Padding(0, 0, 0, 5);
            this.RealTimeCaptureSnapshotButton.Name = "RealTimeCaptureSnapshotButton";
            this.RealTimeCaptureSnapshotButton.OverlayImageLocation = new Point(0, 0);
            this.RealTimeCaptureSnapshotButton.OverlayImageSize = new Size(0, 0);
            this.RealTimeCaptureSnapshotButton.ScaleImage = false;
            this.RealTimeCaptureSnapshotButton.Selectable = true;
            this.RealTimeCaptureSnapshotButton.Size = new Size(35, 35);
            this.RealTimeCaptureSnapshotButton.TabIndex = 1;
            snapshotTheme.ButtonTheme = ButtonTheme.RealTimeSnapshot;
            this.controlThemeProvider.SetTheme(this.RealTimeCaptureSnapshotButton, snapshotTheme);
            this.RealTimeCaptureSnapshotButton.UseVisualStyleBackColor = false;
            this.RealTimeCaptureSnapshotButton.Click += new EventHandler(this.RealTimeCaptureSnapshotButton_Click);
            //
            // RealTimeCaptureOverTimeButton
            //
            this.RealTimeCaptureOverTimeButton.AllowDrop = true;
            this.RealTimeCaptureOverTimeButton.BackColor = Color.Transparent;
            this.RealTimeCaptureOverTimeButton.Location = new Point(35, 46);
            this.RealTimeCaptureOverTimeButton.Margin = new Padding(0, 0, 0, 5);
            this.RealTimeCaptureOverTimeButton.Name = "RealTimeCaptureOverTimeButton";
            this.RealTimeCaptureOverTimeButton.OverlayImageLocation = new Point(0, 0);
            this.RealTimeCaptureOverTimeButton.OverlayImageSize = new Size(0, 0);
            this.RealTimeCaptureOverTimeButton.ScaleImage = false;
            this.RealTimeCaptureOverTimeButton.Selectable = true;
            this.RealTimeCaptureOverTimeButton.Size = new Size(35, 35);
            this.RealTimeCaptureOverTimeButton.TabIndex = 2;
            overTimeTheme.ButtonTheme = ButtonTheme.RealTimeOverTime;
            this.controlThemeProvider.SetTheme(this.RealTimeCaptureOverTimeButton, overTimeTheme);
            this.RealTimeCaptureOverTimeButton.UseVisualStyleBackColor = false;
            this.RealTimeCaptureOverTimeButton.Toggled += new EventHandler(this.RealTimeCaptureOverTimeButton_Toggled);
            //
            // RealTimeCaptureDisplayCurvesButton
            //
            this.RealTimeCaptureDisplayCurvesButton.AllowDrop = true;
            this.RealTimeCaptureDisplayCurvesButton.BackColor = Color.Transparent;
            this.RealTimeCaptureDisplayCurvesButton.Location = new Point(23, 101);
            this.RealTimeCaptureDisplayCurvesButton.Margin = new Padding(4, 0, 0, 3);
            this.RealTimeCaptureDisplayCurvesButton.Name = "RealTimeCaptureDisplayCurvesButton";
            this.RealTimeCaptureDisplayCurvesButton.OverlayImageLocation = new Point(0, 0);
            this.RealTimeCaptureDisplayCurvesButton.OverlayImageSize = new Size(0, 0);
            this.RealTimeCaptureDisplayCurvesButton.ScaleImage = false;
            this.RealTimeCaptureDisplayCurvesButton.Selectable = false;
            this.RealTimeCaptureDisplayCurvesButton.Size = new Size(24, 35);
            this.RealTimeCaptureDisplayCurvesButton.TabIndex = 6;
            displayCurvesTheme.ButtonTheme = ButtonTheme.RealTimeCurves;
            this.controlThemeProvider.SetTheme(this.RealTimeCaptureDisplayCurvesButton, displayCurvesTheme);
            this.RealTimeCaptureDisplayCurvesButton.UseVisualStyleBackColor = false;
            this.RealTimeCaptureDisplayCurvesButton.Click += new EventHandler(this.RealTimeCaptureDisplayCurvesButton_Click);
            //
            // RealTimeMidGraphPanel
            //
            this.AutoScaleMode = AutoScaleMode.None;
            this.Controls.Add(this.RealTimeCaptureDisplayCurvesButton);
            this.Controls.Add(this.RealTimeCaptureViewOptionsButton);
            this.Controls.Add(this.RealTimePlayPauseButton);
            this.Controls.Add(this.RealTimeCaptureDisplayOptionsButton);
            this.Controls.Add(this.RealTimeDisplayButton);
            this.Controls.Add(this.RealTimeCaptureSnapshotButton);
            this.Controls.Add(this.RealTimeCaptureOverTimeButton);
            this.DoubleBuffered = true;
            this.Name = "RealTimeMidGraphPanel";
            this.Size = new Size(70, 139);
            this.ResumeLayout(false);
        }

    }
}
