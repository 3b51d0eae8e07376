/*
 * Drives the real-time overlay of a fitting graph for one Side. It exposes capture collections,
 * the latest real-time data, and a set of visibility flags and brushes that a WPF view binds to.
 * SetActive subscribes to events from the fitting instrument, the capture manager, its real-time
 * manager and the provider's display and mediator events. SetInactive detaches the same handlers,
 * so the two must run in pairs. Most events lead into OnUpdateUIState, which derives
 * RealTimeVisible and RealTimeCapturesVisible. Setting RealTimeVisible re-raises every bar, line,
 * indicator and brush property, and their getters recompute from capture mode, display style and
 * instrument state on each read.
 */
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;
using System;
using System.ComponentModel.Composition;
using System.Windows.Media;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    /// <summary>
    /// MEF exports the class under its own type, and NonShared makes the container build a new
    /// instance for each import, so each graph gets its own Side and its own event subscriptions.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class RealTimeViewModel : BinauralFittingViewModel
    {
        //--------------------------------------------------------------------------------
        #region Import/Export
        //--------------------------------------------------------------------------------
        [ImportingConstructor]
        public RealTimeViewModel(IFittingViewModelContext vmContext) : base(vmContext) { }

        /// <summary>
        /// Property imports are filled by MEF after the importing constructor returns, so Side and
        /// RealTimeProvider can be relied on from SetActive onward but not inside the constructor.
        /// </summary>
        [Import]
        public Side Side { get; set; }

        [Import]
        public IRealTimeProvider RealTimeProvider { get; set; }
        #endregion
        //--------------------------------------------------------------------------------

        //--------------------------------------------------------------------------------
        #region Public Properties
        //--------------------------------------------------------------------------------

        public bool ShowLastSixCaptures { get; set; }
        #endregion
        //--------------------------------------------------------------------------------

        //--------------------------------------------------------------------------------
        #region Private Properties
        //--------------------------------------------------------------------------------
        private FittingInstrument FittingInstrument
        {
            get
            {
                // Looked up again on every access rather than cached, so it follows the current
                // Side; SetActive and SetInactive need the same Side so that the handlers they
                // attach and detach belong to one instrument.
                return GetInstrument(Side);
            }
        }

        private RealTimeCaptureCollection _realTimeCaptureCollection;
        /// <summary>
        /// Assigned from the capture manager's composite collection on activation and after each
        /// bulk replacement, and set to null on deactivation; the setter raises a notification on
        /// every assignment, even of the same reference, which lets bindings pick up a replaced
        /// collection.
        /// </summary>
        public RealTimeCaptureCollection RealTimeCaptureCollection
        {
            get
            {
                return _realTimeCaptureCollection;
            }
            set
            {
                _realTimeCaptureCollection = value;
                this.RaisePropertyChanged(() => this.RealTimeCaptureCollection);
            }
        }

        private RealTimeCaptureCollection _lastSixRealTimeCaptures;
        /// <summary>
        /// Filled only while ShowLastSixCaptures is true, for this view's Side; unlike
        /// RealTimeCaptureCollection it is not reset in SetInactive and keeps its last value while
        /// inactive.
        /// </summary>
        public RealTimeCaptureCollection LastSixRealTimeCaptures
        {
            get
            {
                return _lastSixRealTimeCaptures;
            }
            set
            {
                _lastSixRealTimeCaptures = value;
                RaisePropertyChanged(() => LastSixRealTimeCaptures);
            }
        }
        #endregion
        //--------------------------------------------------------------------------------

        //--------------------------------------------------------------------------------
        #region Property Change Handlers
        //--------------------------------------------------------------------------------

        protected override void OnSideChanged(EventArgs e)
        {
            // The visibility decision in OnUpdateUIState reads CurrentSide, so it is re-run after
            // the base class has handled the side change.
            base.OnSideChanged(e);
            OnUpdateUIState();
        }
        #endregion
        //--------------------------------------------------------------------------------

        //--------------------------------------------------------------------------------
        #region Set Active/Inactive Code
        //--------------------------------------------------------------------------------

        protected override void SetActive()
        {
            // Base activation runs before any subscription here, and OnUpdateUIState is called
            // last, so the initial flags reflect the state at the moment all handlers are
            // attached.
            base.SetActive();
            FittingInstrument.FittingDataChanged += new EventHandler<FittingInstrument.FittingDataChangedEventArgs>(OnFittingDataChanged);
            // When the real-time manager is null no data events are received, and RealTimeData
            // keeps whatever it held before.
            var rtm = RealTimeProvider.CaptureManager_GetCaptureManager().RealTimeManager;
            if (rtm != null)
            {
                rtm.RealTimeDataAvailable += new RealTimeManager.RealTimeDataAvailableHandler(OnRealTimeDataAvailable);
            }

            var cm = RealTimeProvider.CaptureManager_GetCaptureManager();
            if (cm != null)
            {
                cm.DataCaptureModeChanged += new EventHandler(OnDataCaptureModeChanged);
                // The collection is read once here; later replacements of the whole collection
                // arrive through the bulk replacement event subscribed below.
                this.RealTimeCaptureCollection = cm.CompositeDataCollection;

                // ShowLastSixCaptures is read at activation time, so it has to be set before the
                // view becomes active for the last-six collection to be loaded.
                if (ShowLastSixCaptures)
                {
                    this.LastSixRealTimeCaptures = cm.GetLastSixCompositeDataCollection(Side);
                }
            }

            RealTimeProvider.DisplayManager_SoundViewDisplayStyleChanged += new EventHandler(OnDisplayStyleChanged);
            // These seven events all route to OnUpdateUIStateHandler, so any change to
            // presentation, availability, ignore, pause, over-time capture, fitting request or
            // polling recomputes both visibility flags from scratch instead of applying the single
            // change.
            RealTimeProvider.Mediator_RealTimeViewPresentedChanged += new EventHandler(OnUpdateUIStateHandler);
            RealTimeProvider.Mediator_RealTimePresentationAvailableChanged += new EventHandler(OnUpdateUIStateHandler);
            RealTimeProvider.Mediator_RealTimeIgnoredChanged += new EventHandler(OnUpdateUIStateHandler);
            RealTimeProvider.Mediator_RealTimeViewPausedChanged += new EventHandler(OnUpdateUIStateHandler);
            RealTimeProvider.CaptureManager_CaptureOverTimeActiveChanged += new EventHandler(OnUpdateUIStateHandler);
            RealTimeProvider.CaptureManager_RealTimeForFittingRequestChanged += new EventHandler(OnUpdateUIStateHandler);
            RealTimeProvider.CaptureManager_RealTimeCurrentPollingChanged += new EventHandler(OnUpdateUIStateHandler);
            RealTimeProvider.CaptureManager_CaptureCompositeBulkReplacementCompleted += new EventHandler(RealTimeCaptureManager_CaptureCompositeBulkReplacementCompleted);
            // A connection change only re-raises the visibility properties, whose getters read
            // CanCommunicateWithLiveInstrument directly; RealTimeVisible itself is not recomputed.
            FittingInstrument.SameInstrumentConnectedChanged += new EventHandler(OnSameInstrumentConnectedChanged);
            OnUpdateUIState();
        }
        protected override void SetInactive()
        {
            // A new delegate with the same target and method compares equal to the one added in
            // SetActive, so each -= with a fresh delegate detaches the earlier handler; base
            // deactivation runs last, mirroring SetActive.
            FittingInstrument.FittingDataChanged -= new EventHandler<FittingInstrument.FittingDataChangedEventArgs>(OnFittingDataChanged);
            var rtm = RealTimeProvider.CaptureManager_GetCaptureManager().RealTimeManager;
            if (rtm != null)
            {
                rtm.RealTimeDataAvailable -= new RealTimeManager.RealTimeDataAvailableHandler(OnRealTimeDataAvailable);
            }

            var cm = RealTimeProvider.CaptureManager_GetCaptureManager();
            if (cm != null)
            {
                cm.DataCaptureModeChanged -= new EventHandler(OnDataCaptureModeChanged);
            }

            // Dropping the reference lets bound views release the collection while inactive;
            // SetActive assigns it again.
            this.RealTimeCaptureCollection = null;
            RealTimeProvider.DisplayManager_SoundViewDisplayStyleChanged -= new EventHandler(OnDisplayStyleChanged);
            RealTimeProvider.Mediator_RealTimeViewPresentedChanged -= new EventHandler(OnUpdateUIStateHandler);
            RealTimeProvider.Mediator_RealTimePresentationAvailableChanged -= new EventHandler(OnUpdateUIStateHandler);
            RealTimeProvider.Mediator_RealTimeIgnoredChanged -= new EventHandler(OnUpdateUIStateHandler);
            RealTimeProvider.Mediator_RealTimeViewPausedChanged -= new EventHandler(OnUpdateUIStateHandler);
            RealTimeProvider.CaptureManager_CaptureOverTimeActiveChanged -= new EventHandler(OnUpdateUIStateHandler);
            RealTimeProvider.CaptureManager_RealTimeForFittingRequestChanged -= new EventHandler(OnUpdateUIStateHandler);
            RealTimeProvider.CaptureManager_RealTimeCurrentPollingChanged -= new EventHandler(OnUpdateUIStateHandler);
            RealTimeProvider.CaptureManager_CaptureCompositeBulkReplacementCompleted -= new EventHandler(RealTimeCaptureManager_CaptureCompositeBulkReplacementCompleted);
            FittingInstrument.SameInstrumentConnectedChanged -= new EventHandler(OnSameInstrumentConnectedChanged);
            base.SetInactive();
        }
        #endregion
        //--------------------------------------------------------------------------------

        //--------------------------------------------------------------------------------
        #region Event Handlers
        //--------------------------------------------------------------------------------

        private void OnSameInstrumentConnectedChanged(object sender, EventArgs e)
        {
            this.UpdateVisibility();
        }

        private void OnFittingDataChanged(object sender, FittingInstrument.FittingDataChangedEventArgs e)
        {
            // Only a change of the current memory re-evaluates the UI state; other fitting data
            // changes leave the flags as they are.
            if (e.currentMemoryChanged == true)
            {
                this.OnUpdateUIState();
            }
        }

        private void RealTimeCaptureManager_CaptureCompositeBulkReplacementCompleted(object sender, EventArgs e)
        {
            // A null capture manager leaves both collection properties untouched; otherwise both
            // are reassigned so their setters notify bindings of the new data.
            var cm = RealTimeProvider.CaptureManager_GetCaptureManager();
            if (cm != null)
            {
                this.RealTimeCaptureCollection = cm.CompositeDataCollection;
                if (ShowLastSixCaptures)
                {
                    LastSixRealTimeCaptures = cm.GetLastSixCompositeDataCollection(Side);
                }
            }
        }

        /// <summary>
        /// Adapts the EventHandler signature so the provider's many events can share
        /// OnUpdateUIState.
        /// </summary>
        private void OnUpdateUIStateHandler(Object sender, EventArgs e)
        {
            OnUpdateUIState();
        }
        #endregion
        //--------------------------------------------------------------------------------

        //--------------------------------------------------------------------------------
        #region Helper Methods
        //--------------------------------------------------------------------------------

        private void OnUpdateUIState()
        {
            // Without an instrument only RealTimeVisible is forced off; RealTimeCapturesVisible
            // and ShowStandardGraphsDueToSpeechMapping keep their earlier values.
            if (FittingInstrument.Instrument == null)
            {
                this.RealTimeVisible = false;
                return;
            }

            // Starts false so that a missing capture manager or real-time manager counts as no
            // request for this Side.
            bool realTimeIsRequested = false;
            {
                var cm = RealTimeProvider.CaptureManager_GetCaptureManager();
                if (cm != null)
                {
                    var rtm = cm.RealTimeManager;
                    if (rtm != null)
                    {
                        realTimeIsRequested = rtm.IsRealTimeForFittingRequested(Side);
                    }
                }

                bool sideViewed = CurrentSide.IsSideIncluded(Side);
                bool viewPresented = RealTimeProvider.Mediator_IsRealTimeViewPresented;
                bool viewPaused = RealTimeProvider.Mediator_RealTimeViewPaused;
                bool ignored = RealTimeProvider.Mediator_IsRealTimeIgnored;

                // All five conditions must hold. For example, with real time requested and the
                // side viewed and the view presented but paused, RealTimeVisible becomes false
                // while RealTimeCapturesVisible below stays true, so captures remain while the
                // live bars and lines are hidden.
                if (realTimeIsRequested && sideViewed && viewPresented && !viewPaused && !ignored)
                {
                    this.RealTimeVisible = true;
                }
                else
                {
                    this.RealTimeVisible = false;
                }

                // Captures depend only on the side being viewed and the view being presented, not
                // on request, pause or ignore state.
                if (!sideViewed || !viewPresented)
                {
                    RealTimeCapturesVisible = false;
                }
                else
                {
                    RealTimeCapturesVisible = true;
                }

                // Follows the presented flag directly, regardless of request or pause state.
                ShowStandardGraphsDueToSpeechMapping = viewPresented;
            }
        }

        private bool _showStandardGraphsDueToSpeechMapping = false;
        /// <summary>
        /// Starts false and is set on each OnUpdateUIState run that finds an instrument.
        /// </summary>
        public bool ShowStandardGraphsDueToSpeechMapping
        {
            get
            {
                return _showStandardGraphsDueToSpeechMapping;
            }
            set
            {
                _showStandardGraphsDueToSpeechMapping = value;
                this.RaisePropertyChanged(() => this.ShowStandardGraphsDueToSpeechMapping);
            }
        }

        private bool _realTimeCapturesVisible = false;
        /// <summary>
        /// Public and bound directly, unlike RealTimeVisible; UpdateVisibility does not raise it,
        /// only its own setter does.
        /// </summary>
        public bool RealTimeCapturesVisible
        {
            get
            {
                return _realTimeCapturesVisible;
            }
            set
            {
                _realTimeCapturesVisible = value;
                this.RaisePropertyChanged(() => this.RealTimeCapturesVisible);
            }
        }

        private bool _realTimeVisible = false;
        /// <summary>
        /// Private and not bound; its setter is the one place that re-raises all visibility and
        /// brush notifications, and it does so on every assignment, even of an unchanged value, so
        /// each OnUpdateUIState call refreshes the view.
        /// </summary>
        private bool RealTimeVisible
        {
            get
            {
                return this._realTimeVisible;
            }
            set
            {
                this._realTimeVisible = value;

                this.UpdateVisibility();
                this.UpdateBrushes();
            }
        }

        /// <summary>
        /// The bar and line getters read the capture mode, so their notifications are re-raised,
        /// with the brush notifications alongside.
        /// </summary>
        void OnDataCaptureModeChanged(object sender, EventArgs e)
        {
            UpdateVisibility();
            UpdateBrushes();
        }

        /// <summary>
        /// Display style selects bars, lines or max indicators and solid or gradient brushes, so
        /// both groups are re-raised.
        /// </summary>
        void OnDisplayStyleChanged(object sender, EventArgs e)
        {
            UpdateVisibility();
            UpdateBrushes();
        }

        /// <summary>
        /// Only notifications are raised here; each getter recomputes its value when the binding
        /// reads it.
        /// </summary>
        void UpdateVisibility()
        {
            // Raise property changes to update visibility properties
            RaisePropertyChanged(() => this.InputBarsVisible);
            RaisePropertyChanged(() => this.GainBarsVisible);
            RaisePropertyChanged(() => this.OutputBarsVisible);
            RaisePropertyChanged(() => this.InputLinesVisible);
            RaisePropertyChanged(() => this.OutputLinesVisible);
            RaisePropertyChanged(() => this.MaxLevelIndicatorsVisible);
        }

        /// <summary>
        /// Brush getters choose among static brushes by display style and Side, so raising these
        /// notifications is enough to switch them.
        /// </summary>
        void UpdateBrushes()
        {
            RaisePropertyChanged(() => InputBrushBar);
            RaisePropertyChanged(() => GainBrushBar);
            RaisePropertyChanged(() => AttenuationBrushBar);
            RaisePropertyChanged(() => MaxMarkBrush);
            RaisePropertyChanged(() => InputBrushLine);
            RaisePropertyChanged(() => GainBrushLine);
        }
        #endregion
        //--------------------------------------------------------------------------------

        //--------------------------------------------------------------------------------
        #region Real Time Data
        //--------------------------------------------------------------------------------

        /// <summary>
        /// Occurs when the real-time manager has data available
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="eventArgs">Event arguments associated with the event</param>
        void OnRealTimeDataAvailable(Object sender, RealTimeDataAvailableEventArgs eventArgs)
        {
            // IsSideIncluded lets through an event whose side covers this view's Side, so each
            // view keeps its own RealTimeData.
            if (!eventArgs.Side.IsSideIncluded(this.Side))
            {
                // The event is for the other side
                return;
            }

            RealTimeData = eventArgs.Data;
            // RealTimeData is an auto-property with no notification of its own, so the change is
            // raised here.
            this.RaisePropertyChanged(() => this.RealTimeData);
        }

        /// <summary>
        /// Each visibility getter starts from RealTimeVisible and can only turn it off. Bars need a
        /// display style other than 1 and 3, lines need style 1, and max indicators need style 0.
        /// Traced through: style 0 allows bars and max indicators, style 1 only lines, style 3
        /// none, and any other style such as 2 only bars.
        /// </summary>
        public bool InputBarsVisible
        {
            get
            {
                bool inputBarsVisible = this.RealTimeVisible;

                var cm = RealTimeProvider.CaptureManager_GetCaptureManager();
                // Input bars appear in capture modes Input and InputAndGain.
                if (cm.DataCaptureMode != RealTimeDataType.InputAndGain && cm.DataCaptureMode != RealTimeDataType.Input)
                {
                    inputBarsVisible = false;
                }

                if (RealTimeProvider.DisplayManager_DisplayStyle == 1 || RealTimeProvider.DisplayManager_DisplayStyle == 3)
                {
                    inputBarsVisible = false;
                }

                // The live-communication check is repeated in each getter, so losing the
                // connection hides the overlay even while RealTimeVisible is true.
                if (!FittingInstrument.CanCommunicateWithLiveInstrument)
                {
                    inputBarsVisible = false;
                }

                return inputBarsVisible;
            }
        }

        public bool GainBarsVisible
        {
            get
            {
                bool gainBarsVisible = this.RealTimeVisible;

                var cm = RealTimeProvider.CaptureManager_GetCaptureManager();
                // Gain bars require InputAndGain; mode Input alone shows input bars without gain
                // bars.
                if (cm.DataCaptureMode != RealTimeDataType.InputAndGain)
                {
                    gainBarsVisible = false;
                }

                if (RealTimeProvider.DisplayManager_DisplayStyle == 1 || RealTimeProvider.DisplayManager_DisplayStyle == 3)
                {
                    gainBarsVisible = false;
                }

                if (!FittingInstrument.CanCommunicateWithLiveInstrument)
                {
                    gainBarsVisible = false;
                }

                return gainBarsVisible;
            }
        }

        public bool OutputBarsVisible
        {
            get
            {
                bool outputBarsVisible = this.RealTimeVisible;

                var cm = RealTimeProvider.CaptureManager_GetCaptureManager();
                // Output bars appear only in Output mode, so input bars and output bars never show
                // together.
                if (cm.DataCaptureMode != RealTimeDataType.Output)
                {
                    outputBarsVisible = false;
                }

                if (RealTimeProvider.DisplayManager_DisplayStyle == 1 ||
                    RealTimeProvider.DisplayManager_DisplayStyle == 3)
                {
                    outputBarsVisible = false;
                }

                if (!FittingInstrument.CanCommunicateWithLiveInstrument)
                {
                    outputBarsVisible = false;
                }

                return outputBarsVisible;
            }
        }

        public bool InputLinesVisible
        {
            get
            {
                bool inputLinesVisible = this.RealTimeVisible;

                var cm = RealTimeProvider.CaptureManager_GetCaptureManager();
                // Input lines show in any mode except Output; with InputAndGain in style 1, both
                // input and output lines are shown.
                if (cm.DataCaptureMode == RealTimeDataType.Output)
                {
                    inputLinesVisible = false;
                }

                if (RealTimeProvider.DisplayManager_DisplayStyle != 1)
                {
                    inputLinesVisible = false;
                }

                if (!FittingInstrument.CanCommunicateWithLiveInstrument)
                {
                    inputLinesVisible = false;
                }

                return inputLinesVisible;
            }
        }

        public bool OutputLinesVisible
        {
            get
            {
                bool outputLinesVisible = this.RealTimeVisible;

                var cm = RealTimeProvider.CaptureManager_GetCaptureManager();
                // Output lines are hidden only in Input mode, so in Output mode only output lines
                // remain.
                if (cm.DataCaptureMode == RealTimeDataType.Input)
                {
                    outputLinesVisible = false;
                }

                if (RealTimeProvider.DisplayManager_DisplayStyle != 1)
                {
                    outputLinesVisible = false;
                }

                if (!FittingInstrument.CanCommunicateWithLiveInstrument)
                {
                    outputLinesVisible = false;
                }

                return outputLinesVisible;
            }
        }

        public bool MaxLevelIndicatorsVisible
        {
            get
            {
                bool maxLevelIndicatorsVisible = this.RealTimeVisible;

                // Max-level indicators ignore the capture mode and depend only on style 0,
                // RealTimeVisible and the live connection.
                if (RealTimeProvider.DisplayManager_DisplayStyle != 0)
                {
                    maxLevelIndicatorsVisible = false;
                }

                if (!FittingInstrument.CanCommunicateWithLiveInstrument)
                {
                    maxLevelIndicatorsVisible = false;
                }

                return maxLevelIndicatorsVisible;
            }
        }

        /// <summary>
        /// Set by OnRealTimeDataAvailable for events matching this Side; assignments from elsewhere
        /// raise no notification.
        /// </summary>
        public IRealTimeData RealTimeData { get; set; }

        public Brush InputBrushBar
        {
            get
            {
                // Style 0 uses the solid bar brush, and every other style keeps the gradient
                // cylinder brush.
                Brush brush = _inputBrushCylinder;
                var cm = RealTimeProvider.CaptureManager_GetCaptureManager();
                if (RealTimeProvider.DisplayManager_DisplayStyle == 0)
                {
                    brush = _inputBrushBar;
                }
                return brush;
            }
        }

        public Brush GainBrushBar
        {
            get
            {
                // Gain bars use a side-specific pair, chosen after the style decides solid or
                // gradient.
                Brush leftBrush = _gainBrushCylinderLeft;
                Brush rightBrush = _gainBrushCylinderRight;

                var cm = RealTimeProvider.CaptureManager_GetCaptureManager();
                if (RealTimeProvider.DisplayManager_DisplayStyle == 0)
                {
                    leftBrush = _gainBrushBarLeft;
                    rightBrush = _gainBrushBarRight;
                }

                // Left gets the left brush, and any Side other than Left gets the right one.
                if (Side != Side.Left)
                {
                    return rightBrush;
                }
                return leftBrush;
            }
        }

        public Brush AttenuationBrushBar
        {
            get
            {
                Brush brush = _attenuationBrushCylinder;
                var cm = RealTimeProvider.CaptureManager_GetCaptureManager();
                if (RealTimeProvider.DisplayManager_DisplayStyle == 0)
                {
                    brush = _attenuationBrushBar;
                }
                return brush;
            }
        }

        public Brush MaxMarkBrush
        {
            get
            {
                // The test is reversed here: Right gets the right-side skin brush and any other
                // Side the left one, so a Side that is neither Left nor Right selects different
                // halves here than in GainBrushBar.
                if (Side != Side.Right)
                {
                    return _maxMarkBrushLeft;
                }
                return _maxMarkBrush;
            }
        }

        /// <summary>
        /// Unlike the bar brushes, the line brushes do not change with display style.
        /// </summary>
        public Brush InputBrushLine
        {
            get
            {
                return _inputBrushLine;
            }
        }

        public Brush GainBrushLine
        {
            get
            {
                if (Side != Side.Right)
                {
                    return _gainBrushLineLeft;
                }
                return _gainBrushLineRight;
            }
        }

        /// <summary>
        /// Static brushes are built once for the type and shared by all instances. Each cylinder
        /// gradient runs horizontally across the bar, with equal colors at both edges and a
        /// different stop at offset 0.67, which puts the band off center.
        /// </summary>
        private static Brush _inputBrushCylinder = new LinearGradientBrush()
        {
            StartPoint = new System.Windows.Point(0.0, 0),
            EndPoint = new System.Windows.Point(1.0, 0),
            GradientStops = new GradientStopCollection()
            {
                new GradientStop(Color.FromArgb(255, 0xF7, 0xDC, 0x9F), 0.0 / 1.0),
                new GradientStop(Color.FromArgb(255, 0xFF, 0xEB, 0xBD), 0.67),
                new GradientStop(Color.FromArgb(255, 0xF7, 0xDC, 0x9F), 1.0),
            },
        };

        private static Brush _gainBrushCylinderRight = new LinearGradientBrush()
        {
            StartPoint = new System.Windows.Point(0.0, 0),
            EndPoint = new System.Windows.Point(1.0, 0),
            GradientStops = new GradientStopCollection()
            {
                new GradientStop(Color.FromArgb(255, 0xDB, 0x6A, 0x6A), 0.0 / 1.0),
                new GradientStop(Color.FromArgb(255, 0xF3, 0x8D, 0x8D), 0.67),
                new GradientStop(Color.FromArgb(255, 0xDB, 0x6A, 0x6A), 1.0),
            },
        };

        private static Brush _gainBrushCylinderLeft = new LinearGradientBrush()
        {
            StartPoint = new System.Windows.Point(0.0, 0),
            EndPoint = new System.Windows.Point(1.0, 0),
            GradientStops = new GradientStopCollection()
            {
                new GradientStop(Color.FromArgb(255, 0x57, 0xAC, 0xED), 0.0 / 1.0),
                new GradientStop(Color.FromArgb(255, 0x76, 0xC4, 0xFF), 0.67),
                new GradientStop(Color.FromArgb(255, 0x57, 0xAC, 0xED), 1.0),
            },
        };

        private static Brush _attenuationBrushCylinder = new LinearGradientBrush()
        {
            StartPoint = new System.Windows.Point(0.0, 0),
            EndPoint = new System.Windows.Point(1.0, 0),
            GradientStops = new GradientStopCollection()
            {
                new GradientStop(Color.FromArgb(255, 0x80, 0x80, 0x80), 0.0 / 1.0),
                new GradientStop(Color.FromArgb(255, 0x9A, 0x9A, 0x9A), 0.67),
                new GradientStop(Color.FromArgb(255, 0x80, 0x80, 0x80), 1.0),
            },
        };

        /// <summary>
        /// The solid bar brushes reuse the edge colors of the matching cylinder gradients, so
        /// switching display style keeps each series' base color.
        /// </summary>
        private static Brush _inputBrushBar = new SolidColorBrush(Color.FromArgb(255, 0xF7, 0xDC, 0x9F));
        private static Brush _gainBrushBarRight = new SolidColorBrush(Color.FromArgb(255, 0xDB, 0x6A, 0x6A));
        private static Brush _gainBrushBarLeft = new SolidColorBrush(Color.FromArgb(255, 0x57, 0xAC, 0xED));
        private static Brush _attenuationBrushBar = new SolidColorBrush(Color.FromArgb(255, 0x80, 0x80, 0x80));

        /// <summary>
        /// The current skin's resources are read once, when the type is initialized, so a later
        /// skin change is not reflected, and the cast requires each resource to be a Brush.
        /// </summary>
        private static Brush _maxMarkBrush = (Brush)Zenrovio.Inspire.Framework.GlobalResources.SkinResources.CurrentSkinResources["rightSideTextBrush"];
        private static Brush _maxMarkBrushLeft = (Brush)Zenrovio.Inspire.Framework.GlobalResources.SkinResources.CurrentSkinResources["leftSideTextBrush"];

        /// <summary>
        /// Line brushes repeat the solid bar colors for input and for each side's gain.
        /// </summary>
        private static Brush _inputBrushLine = new SolidColorBrush(Color.FromArgb(255, 0xF7, 0xDC, 0x9F));
        private static Brush _gainBrushLineRight = new SolidColorBrush(Color.FromArgb(255, 0xDB, 0x6A, 0x6A));
        private static Brush _gainBrushLineLeft = new SolidColorBrush(Color.FromArgb(255, 0x57, 0xAC, 0xED));
        #endregion
        //--------------------------------------------------------------------------------
    }
}
