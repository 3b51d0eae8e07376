/*
 * Drives the left and right advanced real-ear measurement graphs on the fitting screen. The
 * constructor gives both graphs a 0 to 100 Y window, a vertical scrolling child decorator bounded
 * at 0 and 150, and an auto-center provider, and then hides them. Decorate assigns a shared
 * tooltip, listens for side changes, shows each graph whose instrument supports the measurement,
 * sets title interactivity and scrolling for the current side, and re-centres the Y axis.
 * UnDecorate stops listening, hides both graphs and disposes any tooltip it created itself.
 */
using System;
using System.Windows.Forms;
using Zenrovio.Graphing.GraphControl;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Controls.General;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Inspire.Main.FittingDecorators
{
    /// <summary>
    /// A decorator for the Fitting Screen that serves as the director and decorator for the Fitting
    /// REM integrated into the main graphs.
    /// <para>
    /// It can be noted, that this decorator utilizes the BaseDirector pattern. At a later time this can and probably
    /// should be refactored to the composite decorator pattern, as we base all our code today.
    /// </para>
    /// </summary>
    public class MainAdvancedRealEarGraphDecorator : MainGraphDecoratorBase
    {
        #region Fields

        MainGraphControl _RightGraph;
        MainGraphControl _LeftGraph;
        /// <summary>
        /// Child decorator created once in InitializeGraphs and added with AddDecorator; because
        /// the constructor creates it, it exists before UpdateEnabledStateOnDecorators can run.
        /// </summary>
        VerticalGraphScrollingDecorator _VerticalGraphScrollingDecorator;
        /// <summary>
        /// Set only when this decorator creates its own tooltip; it stays null while BaseDirector's
        /// tooltip is borrowed.
        /// </summary>
        PFSToolTip _ToolTip;
        /// <summary>
        /// Per-side permission for vertical scrolling, applied only when the current side lets that
        /// graph scroll.
        /// </summary>
        private bool _LeftDecoratorsEnabled = true;
        private bool _RightDecoratorsEnabled = true;

        /// <summary>
        /// Locked into both graphs so their plots keep a 1:1 aspect.
        /// </summary>
        public const double Y_AXIS_ASPECT_RATIO_ARE = 1;
        /// <summary>
        /// These limits bound the Y axis here, in the scrolling decorator and in the auto-center
        /// provider; with a span of 100, the top after auto-centring always lies between 100 and
        /// 150.
        /// </summary>
        public const int MAXIMUM_Y_AXIS_ARE = 150;
        public const int MINIMUM_Y_AXIS_ARE = 0;
        public const int DEFAULT_MINIMUM_Y_AXIS_ARE = 0;
        public const int Y_GRID_SPAN_ARE = 100;

        #endregion
     
        #region Constructor

        public MainAdvancedRealEarGraphDecorator(InspireFittingController controller, MainGraphControl leftGraph, MainGraphControl rightGraph)
            : base(controller)
        {
            _LeftGraph = leftGraph;
            _RightGraph = rightGraph;
            // The provider holds the same two graph controls and writes their Y axes directly.
            AdvancedRealEarAutoCenterProvider = new AdvancedRealEarAutoCenterProvider(_LeftGraph, _RightGraph);

            // The graphs leave the constructor hidden; Decorate shows them through
            // EnforceSideRules.
            InitializeGraphs();
        }

        #endregion

        #region Properties

        public MainGraphControl RightGraph
        {
            get { return _RightGraph; }
        }

        public MainGraphControl LeftGraph
        {
            get { return _LeftGraph; }
        }

        internal IAdvancedRealEarAutoCenterProvider AdvancedRealEarAutoCenterProvider { get; private set; }

        public bool LeftDecoratorsEnabled
        {
            get { return _LeftDecoratorsEnabled; }
            set
            {
                // Only a real change recomputes the enabled state.
                if (_LeftDecoratorsEnabled != value)
                {
                    _LeftDecoratorsEnabled = value;
                    UpdateEnabledStateOnDecorators();
                }
            }
        }

        public bool RightDecoratorsEnabled
        {
            get { return _RightDecoratorsEnabled; }
            set
            {
                if (_RightDecoratorsEnabled != value)
                {
                    _RightDecoratorsEnabled = value;
                    UpdateEnabledStateOnDecorators();
                }
            }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Shows a graph whenever its instrument supports advanced real-ear measurement, whether
        /// selected or not, then reapplies per-side title and scrolling state; an unknown status
        /// makes ShouldShowGraphFor throw.
        /// </summary>
        public virtual void EnforceSideRules(FittingModel state)
        {
            RightGraph.Visible = ShouldShowGraphFor(state.RightContext.FittingInstrument);
            LeftGraph.Visible = ShouldShowGraphFor(state.LeftContext.FittingInstrument);

            UpdateEnabledStateOnDecorators();
        }

        private bool ShouldShowGraphFor(FittingInstrument fi)
        {
            RemSideManager.SupportedStatuses remSupportedStatus = fi.RemSideManager.GetSupportedStatus(AudiologyFeature.AdvancedRealEarMeasurement);

            switch (remSupportedStatus)
            {
                case RemSideManager.SupportedStatuses.NotSupported:
                    return false;

                case RemSideManager.SupportedStatuses.Supported:
                case RemSideManager.SupportedStatuses.SupportedButNotSelected:
                    return true;

                default:
                    // Any status other than the three handled values raises an exception instead
                    // of choosing a visibility.
                    throw new Exception("Unknown REM Supported Status");
            }
        }


        /// <summary>
        /// The base decorator runs first, then the shared tooltip is assigned, side changes are
        /// followed, visibility is set, and the Y axis is centred on the curves now on the graphs.
        /// </summary>
        public override void Decorate()
        {
            base.Decorate();

            this.RightGraph.ToolTip = this.ToolTip;
            this.LeftGraph.ToolTip = this.ToolTip;

            State.SideChanged += State_SideChanged;

            EnforceSideRules(State);
            AdvancedRealEarAutoCenterProvider.AutoCenterYAxis();
        }

        public override void UnDecorate()
        {
            // Both graphs are hidden whatever their side support.
            base.UnDecorate();

            RightGraph.Visible = false;
            LeftGraph.Visible = false;

            State.SideChanged -= State_SideChanged;
            // A borrowed BaseDirector tooltip is neither disposed nor detached from the graphs;
            // only one this decorator created is.
            if (_ToolTip != null)
            {
                _ToolTip.Dispose();
                _ToolTip = null;

                RightGraph.ToolTip = null;
                LeftGraph.ToolTip = null;
            }
        }

        private void InitializeGraphs()
        {
            Logger.LogDebugEntry("MainRealEarMeasurementGraphDecorator - Begin Right Graph Initialization");
            InitializeGraph(Side.Right, _RightGraph);
            
            Logger.LogDebugEntry("MainRealEarMeasurementGraphDecorator - Begin Left Graph Initialization");
            InitializeGraph(Side.Left, _LeftGraph);

            // The null check keeps a second call from adding another scrolling decorator.
            if (_VerticalGraphScrollingDecorator == null)
            {
                _VerticalGraphScrollingDecorator = new VerticalGraphScrollingDecorator(Controller, _LeftGraph, _RightGraph, false);
                _VerticalGraphScrollingDecorator.YAxisCeiling = MAXIMUM_Y_AXIS_ARE;
                _VerticalGraphScrollingDecorator.YAxisFloor = MINIMUM_Y_AXIS_ARE;
                _VerticalGraphScrollingDecorator.YGridSpan = Y_GRID_SPAN_ARE;
                // Scrolling uses the same 0 to 150 limits and 100-unit window as the auto-center
                // provider.
                _VerticalGraphScrollingDecorator.IsYAxisScrollRangeUpdatedOnMouseDown = false;

                AddDecorator(_VerticalGraphScrollingDecorator);
            }

            Logger.LogDebugEntry("MainRealEarMeasurementGraphDecorator - Begin Control Creation");
            _RightGraph.Visible = false;
            _LeftGraph.Visible = false;
            Logger.LogDebugEntry("MainRealEarMeasurementGraphDecorator - End Control Creation");
        }

        /// <summary>
        /// Runs the base setup, then tailors the axes: a thicker zero line, a gain-style X grid, a
        /// 0 to 100 Y window, a locked aspect ratio and no title.
        /// </summary>
        protected override void InitializeGraph(Side side, InteractiveGraphControl graphControl)
        {
            base.InitializeGraph(side, graphControl);

            // Darker Line @ Y Axis 0
            for (int i = 0; i < graphControl.YAxis.GridLines.Count; i++)
            {
                // The cast truncates, so any grid line whose value is strictly between -1 and 1 is
                // also widened by 2.
                if ((int)graphControl.YAxis.GridLines[i].Value == 0)
                {
                    graphControl.YAxis.GridLines[i].LineStyle.Width += 2f;
                }
            }

            SetXAxisGridLinesForGain(graphControl.XAxis);

            //Set the Y Axis
            graphControl.YAxis.Min = MINIMUM_Y_AXIS_ARE;
            // Starts at 0 to 100; AutoCenterYAxis moves this window when the decorator is
            // decorated.
            graphControl.YAxis.Max = graphControl.YAxis.Min + Y_GRID_SPAN_ARE;
            graphControl.YAxis.Label.Value = UITranslator.GetString(InspireStringEnums.InspireStringKeys.RECOMMENDED_RESPONSE_TEXT);
            
            // Deactivate the current graph title since it was rendering too large for this graph's purpose.
            graphControl.AspectRatio = Y_AXIS_ASPECT_RATIO_ARE;
            graphControl.LockAspectRatio = true;
            graphControl.Title.Visible = false;

            //If we have an instrument load the X-Axis value (frequency translations needed)
            if (State.FittingDataManager.GetInstrument(side).Instrument != null)
            {
                // The frequency label is set only when the side has an instrument; otherwise the
                // label is left as it was.
                graphControl.XAxis.Label.Value = UITranslator.GetString(InspireStringEnums.InspireStringKeys.FREQUENCY_HZ_TEXT);
            }
        }

        /// <summary>
        /// These overrides give the base class the same 0 to 150 limits that the scrolling
        /// decorator uses.
        /// </summary>
        protected override int YAxisCeiling
        {
            get { return MAXIMUM_Y_AXIS_ARE; }
        }

        protected override int YAxisFloor
        {
            get { return MINIMUM_Y_AXIS_ARE; }
        }
        #endregion

        #region Event Handling
        /// <summary>
        /// Every side change reruns the visibility and enabled-state rules; the Y axis is not
        /// re-centred here.
        /// </summary>
        protected virtual void State_SideChanged(object sender, EventArgs e)
        {
            EnforceSideRules(this.State);
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Any side other than Right, Binaural included, maps to the left graph.
        /// </summary>
        private MainGraphControl GetGraph(Side side)
        {
            switch (side)
            {
                case Side.Right:
                    return _RightGraph;
                default:
                    return _LeftGraph;
            }
        }

        /// <summary>
        /// Prefers this decorator's own tooltip, then BaseDirector's, and otherwise creates one and
        /// caches it in _ToolTip, after which the cached one is returned first.
        /// </summary>
        private PFSToolTip ToolTip
        {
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
                _ToolTip = InspireController.Instance.View.CreateToolTip();
                return _ToolTip;
            }
        }

        /// <summary>
        /// In Binaural both titles are interactive and each graph scrolls according to its own
        /// flag. With one side selected, only that graph's title is interactive and the other graph
        /// cannot scroll. Other side values change nothing. Example: Left with
        /// LeftDecoratorsEnabled false keeps the left title interactive but turns scrolling off on
        /// both graphs.
        /// </summary>
        private void UpdateEnabledStateOnDecorators()
        {
            switch (State.CurrentSide)
            {
                case Side.Binaural:
                    EnableGraphTitleInteractive(LeftGraph, true);
                    EnableGraphTitleInteractive(RightGraph, true);
                    _VerticalGraphScrollingDecorator.EnableGraphScrolling(Side.Left, LeftDecoratorsEnabled);
                    _VerticalGraphScrollingDecorator.EnableGraphScrolling(Side.Right, RightDecoratorsEnabled);
                    break;

                case Side.Left:
                    EnableGraphTitleInteractive(LeftGraph, true);
                    EnableGraphTitleInteractive(RightGraph, false);
                    _VerticalGraphScrollingDecorator.EnableGraphScrolling(Side.Left, LeftDecoratorsEnabled);
                    _VerticalGraphScrollingDecorator.EnableGraphScrolling(Side.Right, false);
                    break;

                case Side.Right:
                    EnableGraphTitleInteractive(LeftGraph, false);
                    EnableGraphTitleInteractive(RightGraph, true);
                    _VerticalGraphScrollingDecorator.EnableGraphScrolling(Side.Left, false);
                    _VerticalGraphScrollingDecorator.EnableGraphScrolling(Side.Right, RightDecoratorsEnabled);
                    break;
            }
        }
        #endregion
    }
}
