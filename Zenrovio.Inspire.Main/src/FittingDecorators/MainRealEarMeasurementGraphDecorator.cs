/*
 * Drives the real-ear-measurement gain graphs for the left and right ears. Construction configures
 * both graphs, hides them and attaches one vertical scrolling decorator that is limited to the
 * range -50 to 50 dB. Decorate assigns a tooltip, subscribes to side changes, shows each graph
 * only when its instrument's REM side manager reports the feature as Allowed or Recommended, and
 * centres both Y axes on -30 to 30. Title interactivity and scrolling follow the current side and
 * the two per-side enable flags. UnDecorate hides the graphs, unsubscribes and disposes the
 * tooltip only if this class created it.
 */
using System;
using System.Text;
using Zenrovio.Inspire.Main.FittingControllers;
using System.Windows.Forms;
using Zenrovio.Inspire.Main.Directors;
using Zenrovio.Graphing.GraphControl;
using Zenrovio.Inspire.Controls.General;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Inspire.Framework.MVC;

namespace Zenrovio.Inspire.Main.FittingDecorators
{
    public class MainRealEarMeasurementGraphDecorator : MainGraphDecoratorBase
    {
        // Rem Y-Axis Constants
        public const Double Y_AXIS_ASPECT_RATIO_REM = .603673;
        public const Int32 MAXIMUM_Y_AXIS_REM = 50;
        public const Int32 MINIMUM_Y_AXIS_REM = -50;
        public const Int32 DEFAULT_MINIMUM_Y_AXIS_REM = -30;
        /// <summary>
        /// The visible window is 60 dB high. With the default minimum of -30, the initial maximum
        /// is 30.
        /// </summary>
        public const Int32 Y_GRID_SPAN_REM = 60;

        private MainGraphControl _RightGraph;
        private MainGraphControl _LeftGraph;
        private VerticalGraphScrollingDecorator _VerticalGraphScrollingDecorator;
        private PFSToolTip _ToolTip;

        private Boolean _LeftDecoratorsEnabled = true;
        private Boolean _RightDecoratorsEnabled = true;

        public MainRealEarMeasurementGraphDecorator(FittingDirector director, MainGraphControl leftGraph, MainGraphControl rightGraph)
            : base(director)
        {
            this._LeftGraph = leftGraph;
            this._RightGraph = rightGraph;
            // Both constructors run the same setup. Only the base constructor they pass to
            // differs.
            InitializeGraphs();
        }

        public MainRealEarMeasurementGraphDecorator(Control parentControl, InspireFittingController controller, MainGraphControl leftGraph, MainGraphControl rightGraph)
            : base(controller)
        {
            this._LeftGraph = leftGraph;
            this._RightGraph = rightGraph;
            InitializeGraphs();
        }

        public MainGraphControl RightGraph
        {
            get { return _RightGraph; }
        }

        public MainGraphControl LeftGraph
        {
            get { return _LeftGraph; }
        }

        public Boolean LeftDecoratorsEnabled
        {
            get
            {
                return _LeftDecoratorsEnabled;
            }
            set
            {
                // Refreshes the decorators only when the flag actually changes. The flag limits
                // left scrolling but not title interactivity.
                if (_LeftDecoratorsEnabled != value)
                {
                    this._LeftDecoratorsEnabled = value;
                    this.UpdateEnabledStateOnDecorators();
                }
            }
        }
        
        public Boolean RightDecoratorsEnabled
        {
            get
            {
                return _RightDecoratorsEnabled;
            }
            set
            {
                if (_RightDecoratorsEnabled != value)
                {
                    this._RightDecoratorsEnabled = value;
                    this.UpdateEnabledStateOnDecorators();
                }
            }
        }

        #region Public Methods

        /// <summary>
        /// EnforceSideRules enforces a set of business rules on which graph is visible depending on the instruments 
        /// bilateral side set current remote side management support.
        /// </summary>
        /// <param name="state"></param>
        public virtual void EnforceSideRules(FittingModel state)
        {
            this.RightGraph.Visible = ShouldShowGraphFor(state.RightContext.FittingInstrument);
            this.LeftGraph.Visible = ShouldShowGraphFor(state.LeftContext.FittingInstrument);
            // Visibility is applied first, then the title and scrolling state for the current
            // side.
            this.UpdateEnabledStateOnDecorators();
        }

        private Boolean ShouldShowGraphFor(Framework.FittingLogicCore.FittingInstrument fi)
        {
            Framework.FittingLogicCore.RemSideManager.SupportedStatuses status =
                fi.RemSideManager.GetSupportedStatus(AudiologyFeature.REM);

            // NA hides the graph and Allowed or Recommended shows it. Any other status throws
            // rather than guessing.
            switch (status)
            {
                case Framework.FittingLogicCore.RemSideManager.SupportedStatuses.NA:
                    return false;
                case Framework.FittingLogicCore.RemSideManager.SupportedStatuses.Allowed:
                case Framework.FittingLogicCore.RemSideManager.SupportedStatuses.Recommended:
                    return true;
                default:
                    throw new Exception("Unknown REM Supported Status");
            }
        }

        public override void Decorate()
        {
            base.Decorate();
            RightGraph.ToolTip = ToolTip;
            LeftGraph.ToolTip = ToolTip;

            // Subscribed on each Decorate and removed in UnDecorate. Removal works with a new
            // delegate because delegates for the same target and method compare equal.
            State.SideChanged += new EventHandler(State_SideChanged);
            this.EnforceSideRules(State);
            // Runs last, so the axes end at -30 to 30 whatever range was left before.
            AutoCenterYAxis();
        }

        public override void UnDecorate()
        {
            base.UnDecorate();
            this.RightGraph.Visible = false;
            this.LeftGraph.Visible = false;
            State.SideChanged -= new EventHandler(State_SideChanged);
            
            if (_ToolTip != null)
            {
                _ToolTip.Dispose();
                _ToolTip = null;
                RightGraph.ToolTip = null;
                LeftGraph.ToolTip = null;
            }
        }
        #endregion

        #region Private Methods

        private void InitializeGraphs()
        {
            Logger.LogDebugEntry("MainRealEarMeasurementGraphDecorator - Begin Right Graph Initialization");
            // The right graph is configured before the left one.
            InitializeGraph(Side.Right, _RightGraph);

            Logger.LogDebugEntry("MainRealEarMeasurementGraphDecorator - Begin Left Graph Initialization");
            InitializeGraph(Side.Left, _LeftGraph);

            // Created only once. Its ceiling, floor and span match this class's REM constants, so
            // scrolling stays within -50 to 50 dB.
            if (_VerticalGraphScrollingDecorator == null)
            {
                _VerticalGraphScrollingDecorator = new VerticalGraphScrollingDecorator(this.Controller, _LeftGraph, _RightGraph, false);
                _VerticalGraphScrollingDecorator.YAxisCeiling = MAXIMUM_Y_AXIS_REM;
                _VerticalGraphScrollingDecorator.YAxisFloor = MINIMUM_Y_AXIS_REM;
                _VerticalGraphScrollingDecorator.YGridSpan = Y_GRID_SPAN_REM;
                _VerticalGraphScrollingDecorator.IsYAxisScrollRangeUpdatedOnMouseDown = false;
                this.AddDecorator(_VerticalGraphScrollingDecorator);
            }

            Logger.LogDebugEntry("MainRealEarMeasurementGraphDecorator - Begin Control Creation");

            // The graphs stay hidden until Decorate applies the side rules.
            this._RightGraph.Visible = false;
            this._LeftGraph.Visible = false;

            Logger.LogDebugEntry("MainRealEarMeasurementGraphDecorator - End Control Creation");
        }

        /// <summary>
        /// Configures the graph with common values and methodology that suits the graph for the given side
        /// </summary>
        /// <param name="side">Left, or Right</param>
        /// <param name="graphControl">The graph control that is being initialized for the given side</param>
        protected override void InitializeGraph(Side side, InteractiveGraphControl graphControl)
        {
            base.InitializeGraph(side, graphControl);

            // The 0 Gridline should be bolded for gain.
            for (int i = 0; i < graphControl.YAxis.GridLines.Count; i++)
            {
                // The value is truncated to int, so any grid line with a value between -1 and 1
                // (exclusive) is treated as zero and drawn 2 units wider.
                if ((int)graphControl.YAxis.GridLines[i].Value == 0)
                {
                    graphControl.YAxis.GridLines[i].LineStyle.Width += 2.0F;
                }
            }

            // Call base method for Common configs.
            SetXAxisGridLinesForGain(graphControl.XAxis);
            graphControl.YAxis.Label.Value = UITranslator.GetString(InspireStringEnums.InspireStringKeys.TIPartName_Gain__dB_);

            // The frequency label is set only when an instrument exists for this side.
            if (State.FittingDataManager.GetInstrument(side).Instrument != null)
                graphControl.XAxis.Label.Value = UITranslator.GetString(InspireStringEnums.InspireStringKeys.FittingScreenText_Frequency);

            // Initial graph min & max values are always the same, even if the user hasn't seen it. So set it up.
            graphControl.YAxis.Min = DEFAULT_MINIMUM_Y_AXIS_REM;
            // Maximum = -30 + 60 = 30.
            graphControl.YAxis.Max = graphControl.YAxis.Min + Y_GRID_SPAN_REM;
            graphControl.AspectRatio = Y_AXIS_ASPECT_RATIO_REM;
        }

        /// <summary>
        /// These overrides report the same limits that were given to the scrolling decorator.
        /// </summary>
        protected override int YAxisCeiling
        {
            get { return MAXIMUM_Y_AXIS_REM; }
        }

        protected override int YAxisFloor
        {
            get { return MINIMUM_Y_AXIS_REM; }
        }

        protected virtual void State_SideChanged(object sender, EventArgs e)
        {
            this.EnforceSideRules(State);
        }

        private PFSToolTip ToolTip
        {
            // Uses this class's own tooltip first, then the director's, and otherwise creates one
            // and keeps it for reuse.
            get
            {
                if (_ToolTip != null)
                {
                    return _ToolTip;
                }
                else if (BaseDirector != null && BaseDirector.ToolTip != null)
                {
                    return BaseDirector.ToolTip;
                }
                else
                {
                    _ToolTip = InspireController.Instance.View.CreateToolTip();
                    return _ToolTip;
                }
            }
        }

        private void UpdateEnabledStateOnDecorators()
        {
            // In Both mode, scrolling on each side follows its flag. In single-side mode, the
            // other side loses scrolling and title interactivity whatever its flag. Other side
            // values change nothing.
            switch (State.CurrentSide)
            {
                case Side.Both:
                    this.EnableGraphTitleInteractive(LeftGraph, true);
                    this.EnableGraphTitleInteractive(RightGraph, true);
                    _VerticalGraphScrollingDecorator.EnableGraphScrolling(Side.Left, LeftDecoratorsEnabled);
                    _VerticalGraphScrollingDecorator.EnableGraphScrolling(Side.Right, RightDecoratorsEnabled);
                    break;
                case Side.Left:
                    this.EnableGraphTitleInteractive(LeftGraph, true);
                    this.EnableGraphTitleInteractive(RightGraph, false);
                    _VerticalGraphScrollingDecorator.EnableGraphScrolling(Side.Left, LeftDecoratorsEnabled);
                    _VerticalGraphScrollingDecorator.EnableGraphScrolling(Side.Right, false);
                    break;
                case Side.Right:
                    this.EnableGraphTitleInteractive(LeftGraph, false);
                    this.EnableGraphTitleInteractive(RightGraph, true);
                    _VerticalGraphScrollingDecorator.EnableGraphScrolling(Side.Left, false);
                    _VerticalGraphScrollingDecorator.EnableGraphScrolling(Side.Right, RightDecoratorsEnabled);
                    break;
            }
        }

        /// <summary>
        /// Hard-coded to the same -30 to 30 window as the defaults. The right axis copies the left,
        /// so the two always match.
        /// </summary>
        private void AutoCenterYAxis()
        {
            LeftGraph.YAxis.Max = 30;
            LeftGraph.YAxis.Min = -30;
            RightGraph.YAxis.Max = LeftGraph.YAxis.Max;
            RightGraph.YAxis.Min = LeftGraph.YAxis.Min;
        }
        #endregion       
    }

}
