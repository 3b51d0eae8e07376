/*
 * Draws live per-band sound levels from a hearing instrument onto a graph control for one ear
 * side, either as filled bars (Bars or Cylinders style) or as a pair of line curves (Lines style).
 * The outer decorator owns a SoundBarDecorator, which holds one SoundBar per real-time data band,
 * and a LineDecorator, which holds two curves with one symbol per band. RefreshSoundBarDecoration
 * switches these two on or off from the display style, pause state, memory state and whether the
 * instrument can supply real-time data. While decorated, the outer decorator receives every
 * RealTimeDataAvailable event, keeps only those for its own side and passes the data to whichever
 * child is decorated. Each child follows the capture mode (Input, Gain or Sum) to choose
 * visibility and legend text, and each child's UpdateRealtimeGraph throws if it is called from a
 * thread that needs BeginInvoke.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Configuration;

using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Graphing.GraphControl;
using Zenrovio.Framework;

using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;
using Zenrovio.Inspire.Framework.SoundEnvironments;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Main.RealTimeCapture;

using PointF = Zenrovio.Graphing.GraphControl.PointF;
using Region = Zenrovio.Graphing.GraphControl.Region;
using Curve = Zenrovio.Graphing.GraphControl.Curve;
using CurveType = Zenrovio.Graphing.GraphControl.CurveType;

namespace Zenrovio.Inspire.Main
{
    public class RealTimeDecorator : GraphDecoratorBase
    {
        /// <summary>
        /// Right gives opaque red; any other Side value, left included, gives opaque blue. The bars
        /// and the output curve use this colour.
        /// </summary>
        public static Color GetSideColor(Side Side)
        {
            if (Side == Side.Right)
            {
                return Color.FromArgb(255, 255, 0, 0);
            }
            else
            {
                return Color.FromArgb(255, 0, 0, 255);
            }
        }

        /// <summary>
        /// Alpha 204 of 255 makes input fills and the input curve partly see-through, so the shapes
        /// behind them still show.
        /// </summary>
        public static readonly Color InputColor = Color.FromArgb(204, 255, 204, 51);
        public static readonly Color GainColor = Color.FromArgb(204, 255, 204, 51);

        #region private members

        /// <summary>
        /// Stops Decorate and UnDecorate from adding or removing the event subscriptions twice.
        /// RealTimeDataAvailable also checks it, so a late event arriving after UnDecorate is
        /// ignored.
        /// </summary>
        bool _isDecorated = false;

        RealTimeManager _realTimeManager;

        /// <summary>
        /// Stays null when the constructor is called with includeCaptureDecoration false.
        /// </summary>
        private RealTimeCaptureDecorator _realTimeCaptureDecorator;
        private SoundBarDecorator _soundBarDecorator;
        private LineDecorator _lineDecorator;

        #endregion

        #region constructor

        /// <summary>
        /// The sound-bar and line decorators are only created here and are switched on and off by
        /// RefreshSoundBarDecoration. The capture decorator, when requested, is registered through
        /// AddDecorator instead.
        /// </summary>
        public RealTimeDecorator(IGraphingData graphingData, Side side, GraphControl graphControl, bool includeCaptureDecoration)
            : base(graphingData, side, graphControl)
        {
            _realTimeManager = graphingData.RealTimeCaptureManager.RealTimeManager;

            _soundBarDecorator = new SoundBarDecorator(graphingData, Side, graphControl);
            _lineDecorator = new LineDecorator(graphingData, Side, graphControl);

            if (includeCaptureDecoration)
            {
                _realTimeCaptureDecorator = new RealTimeCaptureDecorator(graphingData, side, graphControl);
                AddDecorator(_realTimeCaptureDecorator);
            }
        }

        /// <summary>
        /// Same as the four-argument constructor, with the capture decoration included.
        /// </summary>
        public RealTimeDecorator(IGraphingData graphingData, Side side, GraphControl graphControl)
            : this(graphingData, side, graphControl, true)
        {
        }

        #endregion

        #region private methods

        /// <summary>
        /// Both children are undecorated first because RefreshSoundBarDecoration only decorates the
        /// one that matches the new style and never removes the other. Without this step, a switch
        /// from Bars to Lines would leave the bars on the graph under the new curves.
        /// </summary>
        void RealTimeDisplayManager_SoundViewDisplayStyleChanged(object sender, EventArgs e)
        {
            _lineDecorator.UnDecorate(true);
            _soundBarDecorator.UnDecorate(true);

            RefreshSoundBarDecoration();
        }

        /// <summary>
        /// A paused view makes realTimeEnabled false in RefreshSoundBarDecoration, which removes
        /// both children; resuming puts the matching child back.
        /// </summary>
        void RealTimePresentationMediator_RealTimeViewPausedChanged(object sender, EventArgs e)
        {
            RefreshSoundBarDecoration();
        }

        /// <summary>
        /// The base handler runs first. The three property names handled here are the only changes
        /// that alter the inputs to RefreshSoundBarDecoration that do not already have their own
        /// event handler.
        /// </summary>
        protected override void GraphingData_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.GraphingData_PropertyChanged(sender, e);

            // Reset the sound bar decoration when necessary
            if ((e.PropertyName == "CanCommunicateWithLiveInstrument") &&
                 GraphingData.RealTimePresentationMediator.IsRealTimeViewPresented)
            {
                RefreshSoundBarDecoration();
            }
            else if (e.PropertyName == "CurrentMemoryIndex")
            {
                // The refresh happens only if this decorator's Side is included in the current
                // side selection, so a memory switch on the other ear alone leaves this graph as
                // it is.
                SideHelper sideHelper = new SideHelper(GraphingData.CurrentSide);
                if (sideHelper.IsSideIncluded(Side))
                {
                    RefreshSoundBarDecoration();
                }
            }
            else if (e.PropertyName == "IsCurrentMemoryEnabled")
            {
                RefreshSoundBarDecoration();
            }
        }

        /// <summary>
        /// Live drawing needs all three conditions: the instrument can deliver data for this Side,
        /// the view is not paused, and the current memory is enabled. If any one is false, both
        /// children are removed. If all are true, the child for the current style is decorated.
        /// Bars and Cylinders share SoundBarDecorator, which applies the style difference itself.
        /// Any other style leaves both children as they are.
        /// </summary>
        private void RefreshSoundBarDecoration()
        {
            RealTimeCapture.RealTimeDisplayManager.SoundViewDisplayStyle displayMode = GraphingData.RealTimePresentationMediator.RealTimeDisplayManager.DisplayStyle;

            bool realTimeEnabled = true;
            realTimeEnabled = GraphingData.RealTimeManager.CanGetRealTimeDataFromInstrument(Side) && (!GraphingData.RealTimePresentationMediator.RealTimeViewPaused) && GraphingData.IsCurrentMemoryEnabled;

            if (realTimeEnabled)
            {
                switch (displayMode)
                {
                    case RealTimeCapture.RealTimeDisplayManager.SoundViewDisplayStyle.Bars:
                    case RealTimeCapture.RealTimeDisplayManager.SoundViewDisplayStyle.Cylinders:
                        {
                            // This can be called again while already decorated; the child's
                            // Decorate override returns at once when its flag is set.
                            _soundBarDecorator.Decorate(true);
                        }
                        break;
                    case RealTimeCapture.RealTimeDisplayManager.SoundViewDisplayStyle.Lines:
                        {
                            _lineDecorator.Decorate(true);
                        }
                        break;
                    default:
                        break;
                }
            }
            else
            {
                _soundBarDecorator.UnDecorate(true);
                _lineDecorator.UnDecorate(true);
            }
        }

        #endregion

        #region public methods

        /// <summary>
        /// Refreshes first so the right child is showing before live data can arrive, then
        /// subscribes to data, pause and style events. The flag is set before base.Decorate, and a
        /// second call does nothing.
        /// </summary>
        protected override void Decorate()
        {
            if (_isDecorated)
            {
                return;
            }

            RefreshSoundBarDecoration();

            GraphingData.RealTimeManager.RealTimeDataAvailable += RealTimeDataAvailable;
            GraphingData.RealTimePresentationMediator.RealTimeViewPausedChanged += RealTimePresentationMediator_RealTimeViewPausedChanged;
            GraphingData.RealTimePresentationMediator.RealTimeDisplayManager.SoundViewDisplayStyleChanged += new EventHandler(RealTimeDisplayManager_SoundViewDisplayStyleChanged);

            _isDecorated = true;

            base.Decorate();
        }

        /// <summary>
        /// Unsubscribes the same three handlers that Decorate added, then removes both children
        /// whatever state they are in, so nothing stays drawn after the outer decorator is gone.
        /// </summary>
        protected override void UnDecorate()
        {
            if (!_isDecorated)
            {
                return;
            }

            GraphingData.RealTimeManager.RealTimeDataAvailable -= RealTimeDataAvailable;
            GraphingData.RealTimePresentationMediator.RealTimeViewPausedChanged -= RealTimePresentationMediator_RealTimeViewPausedChanged;
            
            // A fresh delegate still removes the earlier subscription, because .NET delegates
            // compare equal when their target and method match.
            GraphingData.RealTimePresentationMediator.RealTimeDisplayManager.SoundViewDisplayStyleChanged -= new EventHandler(RealTimeDisplayManager_SoundViewDisplayStyleChanged);
            _soundBarDecorator.UnDecorate(true);
            _lineDecorator.UnDecorate(true);

            _isDecorated = false;

            base.UnDecorate();
        }

        /// <summary>
        /// The real-time manager is shared by both sides, so each side's decorator receives every
        /// packet and drops those for the other side. Both children are checked on their own;
        /// normally only the one matching the current style is decorated.
        /// </summary>
        private void RealTimeDataAvailable(object sender, RealTimeDataAvailableEventArgs eventArgs)
        {
            if (!_isDecorated)
            {
                return;
            }

            if (eventArgs.Side != Side)
            {
                return;
            }
            
            if (_soundBarDecorator.IsDecorated)
            {
                _soundBarDecorator.UpdateRealtimeGraph(eventArgs.Data);
            }

            if (_lineDecorator.IsDecorated)
            {
                _lineDecorator.UpdateRealtimeGraph(eventArgs.Data);
            }

        }
        #endregion

        #region SoundBarDecorator

        /// <summary>
        /// Draws real-time data as two smooth curves with one ellipse symbol per band, placed on
        /// the X axis at the band's centre frequency. The input curve uses InputColor and the
        /// output curve uses the side colour. Symbol Y values start at 0 and are overwritten by
        /// each data packet.
        /// </summary>
        class LineDecorator : GraphDecoratorBase
        {
            private const int INITIAL_FREQUENCY = 250;
            private const int FREQUENCY_RANGE = 500;
            private const int NUMBER_OF_BANDS = 12;

            #region private members

            bool _isDecorated = false;

            Curve _InputCurve;
            Curve _OutputCurve;

            /// <summary>
            /// Cached copy of the capture mode. The change handler compares against it so that
            /// visibility and legends are rebuilt only when the mode really differs.
            /// </summary>
            RealTimeDataType _DisplayMode = RealTimeDataType.Gain;

            #endregion

            #region properties
            internal bool IsDecorated
            {
                get
                {
                    return _isDecorated;
                }
            }
            #endregion

            #region constructor
            public LineDecorator(IGraphingData graphingData, Side side, GraphControl graphControl)
                : base(graphingData, side, graphControl)
            {
                _InputCurve = new Curve();
                _InputCurve.CurveStyle = new CurveStyle(RealTimeDecorator.InputColor, 3, DashStyle.Solid, String.Empty, DashCap.Flat, true, CurveType.PolynomialHermite, 0);
                _OutputCurve = new Curve();
                _OutputCurve.CurveStyle = new CurveStyle(RealTimeDecorator.GetSideColor(Side), 3, DashStyle.Solid, String.Empty, DashCap.Flat, true, CurveType.PolynomialHermite, 0);

                // Symbols are added in the order the bands are listed, so symbol i matches element
                // i of the per-band arrays in SetYPoints.
                foreach (RealTimeDataBand rtdBand in graphingData.Instrument.Model.FrequencySetProvider.RealTimeDataBands)
                {
                    float x = Convert.ToSingle(rtdBand.CenterFrequency);
                    Symbol symbol;

                    symbol = new Symbol(x, 0, false, new SymbolStyle(SymbolType.Ellipse, 7, 7, 0, 0, 0, _InputCurve.CurveStyle.Color, 0, _InputCurve.CurveStyle.Color, true, true, null), true);
                    _InputCurve.Symbols.Add(symbol);

                    symbol = new Symbol(x, 0, false, new SymbolStyle(SymbolType.Ellipse, 7, 7, 0, 0, 0, _OutputCurve.CurveStyle.Color, 0, _OutputCurve.CurveStyle.Color, true, true, null), true);
                    _OutputCurve.Symbols.Add(symbol);
                }
            }
            #endregion
            #region public methods
            /// <summary>
            /// The flag is set before subscribing. UpdateDisplayMode runs after the curves are
            /// added so that a mode change made while undecorated is picked up now.
            /// </summary>
            protected override void Decorate()
            {
                if (_isDecorated)
                {
                    return;
                }

                _isDecorated = true;

                GraphingData.RealTimeCaptureManager.DataCaptureModeChanged += new EventHandler(RealTimeCaptureManager_DataCaptureModeChanged);

                AddCurveToGraphControl(_InputCurve);
                AddCurveToGraphControl(_OutputCurve);

                UpdateDisplayMode();

                base.Decorate();
            }

            /// <summary>
            /// Reverses Decorate. The curves keep their symbols and last Y values, so they can be
            /// added back later without being rebuilt.
            /// </summary>
            protected override void UnDecorate()
            {
                if (!_isDecorated)
                {
                    return;
                }

                _isDecorated = false;

                GraphingData.RealTimeCaptureManager.DataCaptureModeChanged -= new EventHandler(RealTimeCaptureManager_DataCaptureModeChanged);

                RemoveCurveFromGraphControl(_InputCurve);
                RemoveCurveFromGraphControl(_OutputCurve);

                base.UnDecorate();
            }

            #endregion
            #region private methods
            void RealTimeCaptureManager_DataCaptureModeChanged(object sender, EventArgs e)
            {
                if (_DisplayMode != GraphingData.RealTimeCaptureManager.DataCaptureMode)
                {
                    UpdateDisplayMode();
                }
            }
            /// <summary>
            /// Visibility table: Input shows only the input curve, Gain shows only the output
            /// curve, and Sum (or any other value) shows both, because each test excludes just one
            /// mode.
            /// </summary>
            private void UpdateDisplayMode()
            {
                _DisplayMode = GraphingData.RealTimeCaptureManager.DataCaptureMode;

                _InputCurve.Visible = (_DisplayMode != RealTimeDataType.Gain);
                _OutputCurve.Visible = (RealTimeDataType.Input != _DisplayMode);

                BuildLegend();
            }

            /// <summary>
            /// Legend tags 170 and 171 mark the input and output curves. The output curve is
            /// labelled as output in Gain mode and as processed input in every other mode.
            /// </summary>
            private void BuildLegend()
            {
                int baseIndex = 170;
                _InputCurve.LegendText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.proLiveViewRawInputLabel);
                _InputCurve.Tag = new GraphObjectDescriptor(baseIndex + 0);

                if (_DisplayMode == RealTimeDataType.Gain)
                {
                    _OutputCurve.LegendText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.proLiveViewOutputLabel);
                }
                else
                {
                    _OutputCurve.LegendText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.proLiveViewProcessedInputLabel);
                }
                _OutputCurve.Tag = new GraphObjectDescriptor(baseIndex + 1);
            }

            /// <summary>
            /// Input mode updates only the input curve, and only when the data carries
            /// EstimatedInputLevel (IRealTimeData_v2). Older data leaves that curve where it was.
            /// Gain updates the output curve from BandLevels, and Sum updates both. Only symbol Y
            /// values change here; unlike SoundBarDecorator, this method asks for no repaint.
            /// </summary>
            public void UpdateRealtimeGraph(IRealTimeData realTimeData)
            {
                if (AppController.Instance.BeginInvoke.InvokeRequired)
                {
                    throw new InvalidOperationException("Call not valid on background thread.");
                }

                if (!_isDecorated)
                {
                    return;
                }

                switch (_DisplayMode)
                {
                    case RealTimeDataType.Input:
                        {
                            if (realTimeData is IRealTimeData_v2)
                            {
                                SetYPoints(_InputCurve, ((IRealTimeData_v2)realTimeData).EstimatedInputLevel);
                            }
                        }
                        break;
                    case RealTimeDataType.Gain:
                        {
                            SetYPoints(_OutputCurve, realTimeData.BandLevels);
                        }
                        break;
                    case RealTimeDataType.Sum:
                        {
                            SetYPoints(_OutputCurve, realTimeData.BandLevels);
                            if (realTimeData is IRealTimeData_v2)
                            {
                                SetYPoints(_InputCurve, ((IRealTimeData_v2)realTimeData).EstimatedInputLevel);
                            }
                        }
                        break;
                    default:
                        break;
                }
            }

            /// <summary>
            /// Walks the value array, not the symbol list. With 12 bands and 12 values, every
            /// symbol moves. A shorter array leaves the trailing symbols at their old Y, and a
            /// longer one indexes past the last symbol.
            /// </summary>
            private void SetYPoints(Curve curve, double[] yPoints)
            {
                for (int i = 0; i < yPoints.Length; i++)
                {
                    curve.Symbols[i].Y = Convert.ToSingle(yPoints[i]);
                }
            }
            #endregion
        }

        /// <summary>
        /// Holds one SoundBar per real-time data band, each registered as a child through
        /// AddDecorator, and passes display mode, display style and data on to all of them. Every
        /// bar gets the side colour and an upper-edge offset of -2 working units, so a bar's right
        /// edge is placed slightly off its band's upper frequency.
        /// </summary>
        class SoundBarDecorator : GraphDecoratorBase
        {
            #region private fields
            private const int INITIAL_FREQUENCY = 250;
            private const int FREQUENCY_RANGE = 500;
            private const int NUMBER_OF_BANDS = 12;

            private bool _isDecorated;

            #endregion
            #region constructor

            public SoundBarDecorator(IGraphingData graphingData, Side side, GraphControl graphControl)
                : base(graphingData, side, graphControl)
            {
                Color barColor = GetSideColor(Side);

                foreach (RealTimeDataBand band in graphingData.Instrument.Model.FrequencySetProvider.RealTimeDataBands)
                {
                    SoundBar soundBar = new SoundBar(graphingData, Side, GraphControl, barColor, band.BandIndex, (int)band.MinimumFrequency, (int)band.MaximumFrequency, -2);
                    _soundBars.Add(soundBar);
                    this.AddDecorator(soundBar);
                }
            }

            #endregion
            #region public methods

            /// <summary>
            /// base.Decorate runs before the bars are brought up to date. SoundBar applies a new
            /// mode or style at once only after its own Decorate has initialised it; before that it
            /// just stores the value. Both updates run unconditionally, so changes made while
            /// undecorated are picked up.
            /// </summary>
            protected override void Decorate()
            {
                if (_isDecorated)
                {
                    return;
                }

                _isDecorated = true;

                GraphingData.RealTimeCaptureManager.DataCaptureModeChanged += new EventHandler(RealTimeCaptureManager_DataCaptureModeChanged);

                this.RealTimeDisplayManager.SoundViewDisplayStyleChanged += new EventHandler(RealTimeDisplayManager_SoundViewDisplayStyleChanged);
                base.Decorate();

                UpdateDisplayMode();
                UpdateDisplayStyle();
            }

            /// <summary>
            /// The cached _displayMode and _displayStyle are kept, so the next Decorate pushes only
            /// real changes to the bars.
            /// </summary>
            protected override void UnDecorate()
            {
                if (!_isDecorated)
                {
                    return;
                }

                _isDecorated = false;

                GraphingData.RealTimeCaptureManager.DataCaptureModeChanged -= new EventHandler(RealTimeCaptureManager_DataCaptureModeChanged);

                this.RealTimeDisplayManager.SoundViewDisplayStyleChanged -= new EventHandler(RealTimeDisplayManager_SoundViewDisplayStyleChanged);
                base.UnDecorate();
            }
            #endregion
            #region private methods
            /// <summary>
            /// Mode events that do not change the cached value are ignored.
            /// </summary>
            private void RealTimeCaptureManager_DataCaptureModeChanged(object sender, EventArgs e)
            {
                if (_displayMode != GraphingData.RealTimeCaptureManager.DataCaptureMode)
                {
                    UpdateDisplayMode();
                }
            }

            /// <summary>
            /// Style events that do not change the cached value are ignored.
            /// </summary>
            private void RealTimeDisplayManager_SoundViewDisplayStyleChanged(object sender, EventArgs e)
            {
                if (_displayStyle != this.RealTimeDisplayManager.DisplayStyle)
                {
                    UpdateDisplayStyle();
                }
            }

            /// <summary>
            /// Each SoundBar ignores a mode equal to its own, so calling this repeatedly only costs
            /// the loop.
            /// </summary>
            private void UpdateDisplayMode()
            {
                _displayMode = GraphingData.RealTimeCaptureManager.DataCaptureMode;

                foreach (SoundBar soundBar in _soundBars)
                {
                    soundBar.SetDisplayMode(_displayMode);
                }
            }

            private void UpdateDisplayStyle()
            {
                _displayStyle = this.RealTimeDisplayManager.DisplayStyle;

                foreach (SoundBar soundBar in _soundBars)
                {
                    soundBar.SetDisplayStyle(_displayStyle);
                }
            }

            #endregion
            #region private members
            /// <summary>
            /// Drops the packet when undecorated or when the graph rectangle is empty, because the
            /// bars convert pixel offsets through that rectangle. After all bars are updated, the
            /// graph rectangle is invalidated, rounded outward, and painted at once with Update.
            /// For example, Left 10.4, Top 5.6, Width 200.2, Height 99.5 become Rectangle(10, 5,
            /// 201, 100), which still covers the right edge at 210.6.
            /// </summary>
            public void UpdateRealtimeGraph(IRealTimeData realTimeData)
            {
                if (AppController.Instance.BeginInvoke.InvokeRequired)
                {
                    throw new InvalidOperationException("Call not valid on background thread.");
                }

                if (!_isDecorated)
                {
                    return;
                }


                if (GraphControl.GraphRectangle.IsEmpty)
                {
                    return;
                }

                foreach (SoundBar soundBar in _soundBars)
                {
                    soundBar.UpdateRealtimeGraph(realTimeData);
                }

                RectangleF graphRect = GraphControl.GraphRectangle;
                GraphControl.Invalidate(new Rectangle((int)Math.Floor(graphRect.Left),
                                                      (int)Math.Floor(graphRect.Top),
                                                      (int)Math.Ceiling(graphRect.Width),
                                                      (int)Math.Ceiling(graphRect.Height)));
                GraphControl.Update();
            }

            #endregion
            #region private properties

            /// <summary>
            /// Read through GraphingData on every access rather than stored.
            /// </summary>
            private RealTimeDisplayManager RealTimeDisplayManager
            {
                get
                {
                    return GraphingData.RealTimePresentationMediator.RealTimeDisplayManager;
                }
            }
            #endregion
            #region properties
            internal bool IsDecorated
            {
                get
                {
                    return _isDecorated;
                }
            }
            #endregion
            #region private members

            /// <summary>
            /// Filled once in the constructor, in the order the bands are listed; it never changes
            /// afterwards.
            /// </summary>
            private List<SoundBar> _soundBars = new List<SoundBar>();
            private RealTimeDataType _displayMode = RealTimeDataType.Gain;
            /// <summary>
            /// Holds the enum's default value until UpdateDisplayStyle runs in Decorate.
            /// </summary>
            private RealTimeDisplayManager.SoundViewDisplayStyle _displayStyle;

            #endregion
        }
        #endregion

        #region SoundBar
        /// <summary>
        /// One frequency band drawn as up to three rectangles: input from the floor up to the input
        /// level, gain between the input and output levels, and negative gain for the case where
        /// output is below input. An optional peak-hold line sits on top. The graph objects are
        /// built on the first Decorate and then reused; each data packet only moves their corner
        /// points.
        /// </summary>
        class SoundBar : GraphDecoratorBase
        {
            // Indices of the bound points of a region:
            //  0-----1
            //  |     |
            //  2-----3
            private const int TOP_LEFT = 0;
            private const int TOP_RIGHT = 1;
            private const int BOTTOM_LEFT = 2;
            private const int BOTTOM_RIGHT = 3;

            #region constructor

            /// <summary>
            /// Only stores the arguments. The bar's right edge depends on the graph rectangle, so
            /// geometry waits for Initialize.
            /// </summary>
            public SoundBar(IGraphingData graphingData,
                            Side side,
                            GraphControl graphControl,
                            Color color,
                            int frequencyBandNumber,
                            int lowerFrequency,
                            int upperFrequency,
                            int upperFrequencyPixelOffset)
                : base(graphingData, side, graphControl)
            {
                _color = color;
                _frequencyBandNumber = frequencyBandNumber;
                _lowerFrequency = lowerFrequency;
                _upperFrequency = upperFrequency;
                _upperFrequencyPixelOffset = upperFrequencyPixelOffset;
            }
            #endregion
            #region constructor helper methods
            /// <summary>
            /// Runs once, on the first Decorate. Each region gets four corner points kept in its
            /// bounds array, so UpdateRealtimeGraph can move the shapes by editing those same point
            /// objects.
            /// </summary>
            private void Initialize()
            {
                if (_initialized)
                {
                    return;
                }

                SetLeftAndRightValues();

                _gainRegion = new Region();
                _gainRegion.RegionStyle = new RegionStyle(_color, FillGradientType.Solid, System.Windows.Forms.ControlPaint.LightLight(Color.FromArgb(255, _color.R, _color.G, _color.B)), false);
                _gainBounds[TOP_LEFT] = new PointF(_left, 0);
                _gainBounds[TOP_RIGHT] = new PointF(_right, 0);
                _gainBounds[BOTTOM_LEFT] = new PointF(_left, 0);
                _gainBounds[BOTTOM_RIGHT] = new PointF(_right, 0);
                _gainBounds[TOP_LEFT].ChangedSuspended = true;
                _gainBounds[TOP_RIGHT].ChangedSuspended = true;
                _gainBounds[BOTTOM_LEFT].ChangedSuspended = true;
                _gainBounds[BOTTOM_RIGHT].ChangedSuspended = true;

                // Points are added as top-left, top-right, bottom-right, bottom-left so the
                // polygon traces the rectangle's edge. Adding them in index order (0, 1, 2, 3)
                // would draw a crossed bow-tie.
                _gainRegion.Points.Add(_gainBounds[TOP_LEFT]);
                _gainRegion.Points.Add(_gainBounds[TOP_RIGHT]);
                _gainRegion.Points.Add(_gainBounds[BOTTOM_RIGHT]);
                _gainRegion.Points.Add(_gainBounds[BOTTOM_LEFT]);

                _negativeGainRegion = new Region();
                // Half the alpha, truncated by the int cast, so an opaque colour with alpha 255
                // becomes alpha 127.
                Color fillColor = Color.FromArgb((int)(_color.A * 0.5), _color.R, _color.G, _color.B);
                _negativeGainRegion.RegionStyle = new RegionStyle(fillColor, FillGradientType.Solid, System.Windows.Forms.ControlPaint.LightLight(_color), false);
                _negativeGainBounds[TOP_LEFT] = new PointF(_left, 0);
                _negativeGainBounds[TOP_RIGHT] = new PointF(_right, 0);
                _negativeGainBounds[BOTTOM_LEFT] = new PointF(_left, 0);
                _negativeGainBounds[BOTTOM_RIGHT] = new PointF(_right, 0);
                _negativeGainBounds[TOP_LEFT].ChangedSuspended = true;
                _negativeGainBounds[TOP_RIGHT].ChangedSuspended = true;
                _negativeGainBounds[BOTTOM_LEFT].ChangedSuspended = true;
                _negativeGainBounds[BOTTOM_RIGHT].ChangedSuspended = true;

                _negativeGainRegion.Points.Add(_negativeGainBounds[TOP_LEFT]);
                _negativeGainRegion.Points.Add(_negativeGainBounds[TOP_RIGHT]);
                _negativeGainRegion.Points.Add(_negativeGainBounds[BOTTOM_RIGHT]);
                _negativeGainRegion.Points.Add(_negativeGainBounds[BOTTOM_LEFT]);

                _inputRegion = new Region();
                _inputRegion.RegionStyle = new RegionStyle(RealTimeDecorator.InputColor, FillGradientType.Solid, System.Windows.Forms.ControlPaint.LightLight(RealTimeDecorator.InputColor), false);
                _inputBounds[TOP_LEFT] = new PointF(_left, 0);
                _inputBounds[TOP_RIGHT] = new PointF(_right, 0);
                // The input region's bottom stays at -120 on the Y axis. Only its top moves with
                // each packet.
                _inputBounds[BOTTOM_LEFT] = new PointF(_left, -120);
                _inputBounds[BOTTOM_RIGHT] = new PointF(_right, -120);
                _inputBounds[TOP_LEFT].ChangedSuspended = true;
                _inputBounds[TOP_RIGHT].ChangedSuspended = true;
                _inputBounds[BOTTOM_LEFT].ChangedSuspended = true;
                _inputBounds[BOTTOM_RIGHT].ChangedSuspended = true;

                _inputRegion.Points.Add(_inputBounds[TOP_LEFT]);
                _inputRegion.Points.Add(_inputBounds[TOP_RIGHT]);
                _inputRegion.Points.Add(_inputBounds[BOTTOM_RIGHT]);
                _inputRegion.Points.Add(_inputBounds[BOTTOM_LEFT]);

                // The peak curve is built unless the HidePeakLevelCurve app setting is "true" in
                // any letter case. A missing setting is null, and String.Compare of null with
                // "true" is non-zero, so the curve is shown by default.
                string hidePeakLevelCurveSetting = ConfigurationManager.AppSettings["HidePeakLevelCurve"];
                if (String.Compare(hidePeakLevelCurveSetting, "true", StringComparison.InvariantCultureIgnoreCase) != 0)
                {
                    // the peak sound level curve
                    _peakLevelCurve = new Curve();
                    _peakLevelCurve.CurveStyle.Color = Color.Green;
                    _peakLevelCurve.CurveStyle.Width = 2;
                    _peakLevelCurve.CurveStyle.AntiAliased = false;

                    // Two symbols at the bar's left and right edges, always given the same Y, draw
                    // a flat line across the bar.
                    _peakLevelSymbol[TOP_LEFT] = new Symbol(_left, 0, false, new SymbolStyle(), false);
                    _peakLevelSymbol[TOP_RIGHT] = new Symbol(_right, 0, false, new SymbolStyle(), false);
                    _peakLevelSymbol[TOP_LEFT].ChangedSuspended = true;
                    _peakLevelSymbol[TOP_RIGHT].ChangedSuspended = true;

                    _peakLevelCurve.Symbols.Add(_peakLevelSymbol[TOP_LEFT]);
                    _peakLevelCurve.Symbols.Add(_peakLevelSymbol[TOP_RIGHT]);
                }

                // Applies any mode and style stored by SetDisplayMode or SetDisplayStyle before
                // initialisation, then marks the bar initialised so later setters apply at once.
                UpdateToCurrentDisplayStyle();
                UpdateToCurrentDisplayMode();

                _initialized = true;
            }
            /// <summary>
            /// Only the bar for band 0 gets legend text and tags 230 to 232, so the legend shows
            /// one entry per region kind rather than one per band. The gain region is labelled as
            /// output in Gain mode and as processed input otherwise.
            /// </summary>
            private void BuildLegend()
            {
                if (_frequencyBandNumber == 0)
                {
                    int baseIndex = 230;

                    if (_displayMode == RealTimeDataType.Gain)
                    {
                        _gainRegion.LegendText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.proLiveViewOutputLabel);
                    }
                    else
                    {
                        _gainRegion.LegendText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.proLiveViewProcessedInputLabel);
                    }

                    _gainRegion.Tag = new GraphObjectDescriptor(baseIndex + 0);

                    _negativeGainRegion.LegendText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.proLiveViewGainLabel);
                    _negativeGainRegion.Tag = new GraphObjectDescriptor(baseIndex + 1);

                    _inputRegion.LegendText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.proLiveViewRawInputLabel);
                    _inputRegion.Tag = new GraphObjectDescriptor(baseIndex + 2);
                }
            }

            #endregion
            #region private methods

            #region granular display settings

            // these methods manage changes to display settings
            public void SetDisplayMode(RealTimeDataType displayMode)
            {
                // Always stores the value. Before initialisation, Initialize applies it later.
                if (displayMode == _displayMode)
                {
                    return;
                }

                _displayMode = displayMode;

                if (_initialized)
                {
                    UpdateToCurrentDisplayMode();
                }
            }

            /// <summary>
            /// Hides the gain regions outside Sum but never shows them. UpdateRealtimeGraph sets
            /// visibility again on every packet, so in Gain mode the gain region reappears with the
            /// next data.
            /// </summary>
            private void UpdateToCurrentDisplayMode()
            {
                if (_displayMode != RealTimeDataType.Sum)
                {
                    _gainRegion.Visible = false;
                    _negativeGainRegion.Visible = false;
                }

                BuildLegend();
            }

            /// <summary>
            /// Same rule as SetDisplayMode: store now, apply now only if initialised.
            /// </summary>
            public void SetDisplayStyle(RealTimeDisplayManager.SoundViewDisplayStyle displayStyle)
            {
                if (displayStyle == _displayStyle)
                {
                    return;
                }

                _displayStyle = displayStyle;

                if (_initialized)
                {
                    UpdateToCurrentDisplayStyle();
                }
            }

            /// <summary>
            /// Bars uses solid fills, the gain colour as given and a half-alpha negative colour.
            /// Every other style uses glass gradients, forces the gain colour opaque and uses a
            /// lightened colour for negative gain. The input region keeps its colour in both
            /// styles.
            /// </summary>
            private void UpdateToCurrentDisplayStyle()
            {
                if (_displayStyle == RealTimeDisplayManager.SoundViewDisplayStyle.Bars)
                {
                    _gainRegion.RegionStyle.FillGradientType = FillGradientType.Solid;
                    _inputRegion.RegionStyle.FillGradientType = FillGradientType.Solid;
                    _negativeGainRegion.RegionStyle.FillGradientType = FillGradientType.Solid;

                    _gainRegion.RegionStyle.Color = _color;
                    _negativeGainRegion.RegionStyle.Color = Color.FromArgb((int)(_color.A * 0.5), _color.R, _color.G, _color.B);
                }
                else
                {
                    _gainRegion.RegionStyle.FillGradientType = FillGradientType.Glass;
                    _inputRegion.RegionStyle.FillGradientType = FillGradientType.Glass;
                    _negativeGainRegion.RegionStyle.FillGradientType = FillGradientType.Glass;

                    _gainRegion.RegionStyle.Color = Color.FromArgb(255, _color.R, _color.G, _color.B);
                    _negativeGainRegion.RegionStyle.Color = System.Windows.Forms.ControlPaint.Light(_color);
                }
            }
            #endregion

            /// <summary>
            /// Moves a frequency by a number of working units along the X axis and returns the
            /// frequency at the new spot, never less than 1.0. For example, if 4000 maps to 300
            /// working units and pixels is -2, the result is the frequency that maps to 298.
            /// </summary>
            private float CalculateFrequency(int frequency, int pixels)
            {
                double pixelOffset;

                // Apply the offset first to keep the values i the original ("largest") coord. system
                pixelOffset = GraphControl.XAxis.ScaleValue(GraphControl.GraphRectangle, frequency, Zenrovio.Graphing.GraphControl.ScaleDirection.FromDataToWorkingUnits);
                pixelOffset += pixels;

                return Math.Max(1.0f, (float)GraphControl.XAxis.ScaleValue(GraphControl.GraphRectangle, pixelOffset, ScaleDirection.FromWorkingUnitsToDataWorkingUnits));
            }

            /// <summary>
            /// Same round trip on the Y axis, with no lower clamp. UpdateRealtimeGraph uses it with
            /// -2 to find the floor for the peak line.
            /// </summary>
            private float CalculateLevel(float level, int pixels)
            {
                double pixelOffset;

                // Apply the offset first to keep the values i the original ("largest") coord. system
                pixelOffset = GraphControl.YAxis.ScaleValue(GraphControl.GraphRectangle, level, ScaleDirection.FromDataToWorkingUnits);
                pixelOffset += pixels;

                return (float)GraphControl.YAxis.ScaleValue(GraphControl.GraphRectangle, pixelOffset, ScaleDirection.FromWorkingUnitsToDataWorkingUnits);
            }

            /// <summary>
            /// With no offset, or an empty rectangle that cannot map frequencies, the right edge is
            /// the band's upper frequency as is. Only _left and _right change here; the corner
            /// points take the new values on the next data packet.
            /// </summary>
            private void SetLeftAndRightValues()
            {
                _left = _lowerFrequency;
                if (_upperFrequencyPixelOffset == 0 || GraphControl.GraphRectangle.IsEmpty)
                {
                    _right = _upperFrequency;
                }
                else
                {
                    _right = CalculateFrequency(_upperFrequency, _upperFrequencyPixelOffset);
                }
            }

            /// <summary>
            /// A change to the X axis changes the frequency-to-working-unit mapping behind _right,
            /// so the edge is recomputed.
            /// </summary>
            void XAxis_Changed(object sender, EventArgs e)
            {
                SetLeftAndRightValues();
            }

            /// <summary>
            /// Resizing changes the same mapping through GraphRectangle.
            /// </summary>
            void GraphControl_GraphRectangleResized(object sender, GraphRectangleResizedEventArgs e)
            {
                SetLeftAndRightValues();
            }
            #endregion
            #region public methods

            /// <summary>
            /// Initialize runs first so the regions exist before they are added. It does nothing
            /// after the first call, so redecorating reuses the same objects.
            /// </summary>
            protected override void Decorate()
            {
                if (_isDecorated)
                {
                    return;
                }

                Initialize();

                _isDecorated = true;

                GraphControl.GraphRectangleResized += new GraphRectangleResizedEventHandler(GraphControl_GraphRectangleResized);
                GraphControl.XAxis.Changed += new EventHandler(XAxis_Changed);

                AddRegionToGraphControl(_inputRegion);
                AddRegionToGraphControl(_gainRegion);
                AddRegionToGraphControl(_negativeGainRegion);

                if (_peakLevelCurve != null)
                {
                    AddCurveToGraphControl(_peakLevelCurve);
                }

                base.Decorate();
            }

            /// <summary>
            /// The regions and peak curve are only removed from the control. _initialized stays
            /// true, so the next Decorate adds the same objects back.
            /// </summary>
            protected override void UnDecorate()
            {
                if (!_isDecorated)
                {
                    return;
                }

                GraphControl.GraphRectangleResized -= new GraphRectangleResizedEventHandler(GraphControl_GraphRectangleResized);
                GraphControl.XAxis.Changed -= new EventHandler(XAxis_Changed);

                RemoveRegionFromGraphControl(_inputRegion);
                RemoveRegionFromGraphControl(_gainRegion);
                RemoveRegionFromGraphControl(_negativeGainRegion);

                if (_peakLevelCurve != null)
                {
                    RemoveCurveFromGraphControl(_peakLevelCurve);
                }

                _isDecorated = false;

                base.UnDecorate();
            }

            /// <summary>
            /// Redraws the graph with the incoming data level and gain setting.
            /// </summary>
            /// <param name="realTimeData">The current real-time data containing the level and gain setting.</param>
            public void UpdateRealtimeGraph(IRealTimeData realTimeData)
            {
                float level = 0;
                float levelBottom = 0;
                float inputLevel = 0;
                float newGainDataValue;
                float levelTop = 0;
                float gainData = 0;

                PointF[] newGainBounds = null;
                PointF[] newGainBoundsBottom = null;
                if (!_isDecorated)
                {
                    return;
                }

                if (!_initialized)
                {
                    return;
                }

                // _frequencyBandNumber indexes straight into BandLevels, so the array must hold at
                // least that many bands plus one.
                level = (float)realTimeData.BandLevels[_frequencyBandNumber];

                // Data without EstimatedInputLevel treats input as equal to output, which makes
                // the gain difference zero.
                if (realTimeData is IRealTimeData_v2)
                {
                    IRealTimeData_v2 realTimeDataV2 = realTimeData as IRealTimeData_v2;
                    inputLevel = (float)realTimeDataV2.EstimatedInputLevel[_frequencyBandNumber];
                }
                else
                {
                    inputLevel = level;
                }

                // Positive when output is above input. For example, level 70 and input 60 give
                // +10.
                newGainDataValue = level - inputLevel;

                // Input mode moves only the input region, to the input level. Gain mode stretches
                // the gain region from 0 down to the output level. Sum fills the space between
                // input and output: with level 70 and input 60 the gain region spans 60 to 70, and
                // with level 55 and input 60 the negative region spans 55 to 60. The unused Sum
                // region is collapsed at -120. levelBottom is the higher of the two levels moved
                // by -2 Y working units, or stays 0 for an unknown mode.
                switch (_displayMode)
                {
                    case RealTimeDataType.Input:
                        {
                            levelBottom = CalculateLevel(inputLevel, -2);
                            gainData = inputLevel;
                        }
                        break;
                    case RealTimeDataType.Gain:
                        {
                            levelBottom = CalculateLevel(level, -2);
                            newGainBounds = _gainBounds;

                            gainData = level;
                            levelTop = 0;

                        }
                        break;
                    case RealTimeDataType.Sum:
                        {
                            if (newGainDataValue >= 0)
                            {
                                newGainBounds = _gainBounds;
                                newGainBoundsBottom = _negativeGainBounds;
                                gainData = inputLevel;
                                levelTop = level;
                            }
                            else
                            {
                                newGainBounds = _negativeGainBounds;
                                newGainBoundsBottom = _gainBounds;
                                gainData = level;
                                levelTop = inputLevel;
                            }

                            levelBottom = CalculateLevel(levelTop, -2);
                        }
                        break;
                    default:
                        break;
                }

                // reset all bounds - do this in case one of the other bounds was changed
                // for some reason outside of this loop - this loop guarantees all needed bounds values are correct
                _inputBounds[TOP_LEFT].X = _left;
                _inputBounds[TOP_RIGHT].X = _right;
                _inputBounds[BOTTOM_LEFT].X = _left;
                _inputBounds[BOTTOM_RIGHT].X = _right;
                // The input region's top follows gainData; its bottom points still sit at -120
                // from Initialize.
                _inputBounds[TOP_LEFT].Y = gainData;
                _inputBounds[TOP_RIGHT].Y = gainData;

                // Null in Input mode, so both gain regions keep their last shape there; they are
                // hidden further down.
                if (newGainBounds != null)
                {
                    newGainBounds[TOP_LEFT].X = _left;
                    newGainBounds[TOP_RIGHT].X = _right;
                    newGainBounds[BOTTOM_LEFT].X = _left;
                    newGainBounds[BOTTOM_RIGHT].X = _right;
                    newGainBounds[TOP_LEFT].Y = levelTop;
                    newGainBounds[TOP_RIGHT].Y = levelTop;
                    newGainBounds[BOTTOM_LEFT].Y = gainData;
                    newGainBounds[BOTTOM_RIGHT].Y = gainData;
                }

                // Puts all four corners at -120 so the region in use draws as a flat line at the
                // floor instead of an old rectangle.
                if (newGainBoundsBottom != null)
                {
                    newGainBoundsBottom[TOP_LEFT].Y = -120;
                    newGainBoundsBottom[TOP_RIGHT].Y = -120;
                    newGainBoundsBottom[BOTTOM_LEFT].Y = -120;
                    newGainBoundsBottom[BOTTOM_RIGHT].Y = -120;
                }

                if (_peakLevelCurve != null)
                {
                    // update the peak sound level curve if it has been enabled

                    // clip the peak esl to be within the y range of the axis
                    if (_peakLevelSymbol[TOP_LEFT].Y - _acclerationCounter <= levelBottom)
                    {
                        _peakLevelSymbol[TOP_LEFT].Y = levelBottom;
                        _peakLevelSymbol[TOP_RIGHT].Y = levelBottom;
                        _acclerationCounter = 0;
                    }
                    else
                    {
                        _peakLevelSymbol[TOP_LEFT].Y -= _acclerationCounter;
                        _peakLevelSymbol[TOP_RIGHT].Y -= _acclerationCounter;
                        _acclerationCounter += 0.25f;
                    }

                    // visible if we are in bar mode
                    _peakLevelCurve.Visible = _displayStyle == RealTimeDisplayManager.SoundViewDisplayStyle.Bars;
                }

                // Visibility is set on every packet, so it overrides the hiding done by
                // UpdateToCurrentDisplayMode.
                switch (_displayMode)
                {
                    case RealTimeDataType.Input:
                        _inputRegion.Visible = true;
                        _gainRegion.Visible = false;
                        _negativeGainRegion.Visible = false;
                        break;
                    case RealTimeDataType.Sum:
                        _inputRegion.Visible = true;
                        _gainRegion.Visible = true;
                        _negativeGainRegion.Visible = true;
                        break;
                    case RealTimeDataType.Gain:
                        _inputRegion.Visible = false;
                        _gainRegion.Visible = true;
                        _negativeGainRegion.Visible = false;
                        break;
                    default:
                        break;
                }
            }
            #endregion
            #region properties
            internal bool IsDecorated
            {
                get
                {
                    return _isDecorated;
                }
            }
            #endregion
            #region private members
            private int _upperFrequency;
            private int _lowerFrequency;
            private int _upperFrequencyPixelOffset;
            private int _frequencyBandNumber;

            /// <summary>
            /// Fall step for the peak line, in Y data units. It starts at 0 and grows by 0.25 per
            /// packet while the line falls.
            /// </summary>
            private float _acclerationCounter;

            /// <summary>
            /// Bar edges in X-axis data units, recomputed on axis changes and resizes.
            /// </summary>
            private float _left = 0;
            private float _right = 0;

            private bool _isDecorated;
            private bool _initialized;

            /// <summary>
            /// Indexed by the corner constants. The same PointF objects sit in the regions' point
            /// lists, so writing to these arrays reshapes the drawn regions.
            /// </summary>
            private PointF[] _inputBounds = new PointF[4];
            private PointF[] _gainBounds = new PointF[4];
            private PointF[] _negativeGainBounds = new PointF[4];
            /// <summary>
            /// Only the TOP_LEFT and TOP_RIGHT slots, 0 and 1, are used.
            /// </summary>
            private Symbol[] _peakLevelSymbol = new Symbol[2];

            private Color _color;

            private Region _inputRegion = null;
            private Curve _peakLevelCurve = null;
            private Region _gainRegion = null;
            private Region _negativeGainRegion = null;

            private RealTimeDataType _displayMode = RealTimeDataType.Gain;
            /// <summary>
            /// Starts at Cylinders, so SetDisplayStyle(Cylinders) before initialisation returns
            /// early. Initialize still applies this starting style.
            /// </summary>
            private RealTimeDisplayManager.SoundViewDisplayStyle _displayStyle = Zenrovio.Inspire.Main.RealTimeCapture.RealTimeDisplayManager.SoundViewDisplayStyle.Cylinders;
            #endregion
        }
        #endregion
    }
}
