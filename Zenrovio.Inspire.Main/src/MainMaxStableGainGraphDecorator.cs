using System;

using System.Windows.Forms;

using Zenrovio.Graphing.GraphControl;

using Zenrovio.Hia.Audiology;

using Zenrovio.Inspire.Main.Directors;
using Zenrovio.Inspire.Controls.General;
using Zenrovio.Inspire.Framework.MVC;

using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;

using System.Drawing;


namespace Zenrovio.Inspire.Main
{
    /// <summary>
    /// A derivation of <see cref="FittingDecoratorBase"/> that handles the graphing area of the GFA.
    /// Provides two graphs that are decorated by sub-decorators and a common X axis decorator
    /// </summary>
    public class MainMaxStableGainGraphDecorator : MainGraphDecoratorBase
    {
        #region Construction

        /// <summary>
        /// Constructor used by new school fitting screens. 
        /// </summary>
        public MainMaxStableGainGraphDecorator(FittingDirector director)
            : base(director)
        {
            // The mediator must exist before DoConstruction, because the memory button decorator
            // getters pass it on when they first create the decorators.
            m_memoryEnvironmentBalloonMediator = new MemoryEnvironmentBalloonMediator(
                director.Controller.EnvironmentChangeObserver, true);
            DoConstruction();
        }

        /// <summary>
        /// Constructor used by old school fitting screens. Feel encouraged to move away from using this.
        /// </summary><param name="parentControl">The parent control that contains this decorator.</param>
        /// <param name="controller">The GFA Controller.</param>
        public MainMaxStableGainGraphDecorator(Control parentControl, InspireFittingController controller)
            : base(controller)
        {
            // The parent control is stored before construction. InitialGraphWidth reads its width
            // when there is no director.
            _ParentControl = parentControl;
            m_memoryEnvironmentBalloonMediator = new MemoryEnvironmentBalloonMediator(
                controller.EnvironmentChangeObserver, true);
            DoConstruction();
        }
        #endregion

        #region Implementation

        #region Fields

        /// <summary>
        /// The graph used for displaying sound pressure level information for the right ear.
        /// </summary>
        protected MainGraphControl m_rightGraph = null;

        /// <summary>
        /// The graph used for displaying sound pressure level information for the left ear.
        /// </summary>
        protected MainGraphControl m_leftGraph = null;

        private VerticalGraphScrollingDecorator m_verticalGraphScrollingDecorator = null;
        private PFSToolTip m_toolTip = null;
        private Control _ParentControl = null;

        // Context menus for auto-center.
        System.Windows.Forms.ContextMenu m_rightGraphContextMenu = null;
        System.Windows.Forms.ContextMenu m_leftGraphContextMenu = null;
        
        // Member variables that hold a reference to the memory button decorators.
        private MemoryButtonDecorator m_rightMemoryButtonDecorator = null;
        private MemoryButtonDecorator m_leftMemoryButtonDecorator = null;
        private readonly MemoryEnvironmentBalloonMediator m_memoryEnvironmentBalloonMediator;

        /// <summary>
        /// Aspect Ration of the Max Stable Gain graphs
        /// </summary>
        public const double Y_AXIS_ASPECT_RATIO_MSG = 0.798165;

        /// <summary>
        /// Both sides start enabled. UpdateEnabledStateOnDecorators combines these flags with the
        /// current side.
        /// </summary>
        bool m_leftDecoratorsEnabled = true;
        bool m_rightDecoratorsEnabled = true;

        #endregion Fields

        #region MainGraphDecoratorBase Methods

        /// <summary>
        /// Does graphing update comprising removing all graph controls then re-add them so that graph positions are correct.
        /// </summary>
        public void DoGraphingUpdate()
        {
            // The graphs and memory button decorators already exist at this point and are reused.
            // Each call replaces both context menus, runs InitializeGraph again, and rebuilds the
            // memory buttons.
            DoRightGraphConstruction();
            DoLeftGraphConstruction();
        }

        /// <summary>
        /// This method enforces the side rules. The window adjusts itself based on what sides are capable of doing.
        /// </summary>
        /// <param name="state"></param>
        public virtual void EnforceSideRules(FittingModel state)
        {
            if (RightGraph != null)
            {
                // A graph is shown when its ear is supported, either by itself or as part of a
                // binaural fitting. All other values hide it.
                if (state.SupportedSide == Side.Binaural || state.SupportedSide == Side.Right)
                {
                    RightGraph.Visible = true;
                }
                else
                {
                    RightGraph.Visible = false;
                }
            }

            if (LeftGraph != null)
            {
                if (state.SupportedSide == Side.Binaural || state.SupportedSide == Side.Left)
                {
                    LeftGraph.Visible = true;
                }
                else
                {
                    LeftGraph.Visible = false;
                }

            }

            // This needs both memory button decorators and the scrolling decorator to exist.
            // DoConstruction creates all three before any caller can reach this point.
            UpdateEnabledStateOnDecorators();
        }

        public Zenrovio.Graphing.GraphControl.GraphControl RightGraph
        {
            get { return m_rightGraph; }
        }

        public Zenrovio.Graphing.GraphControl.GraphControl LeftGraph
        {
            get { return m_leftGraph; }
        }

        /// <summary>
        /// These are used when last best programs control the max stable gain. 
        /// Switching the bool from true to false, disables that specific sides, decorators. Things like the Memory buttons, graph scrolling, etc.
        /// </summary>
        public bool LeftDecoratorsEnabled
        {
            get { return m_leftDecoratorsEnabled; }
            set
            {
                // The decorators are refreshed only when the value actually changes. Setting the
                // same value again does nothing.
                if (m_leftDecoratorsEnabled != value)
                {
                    m_leftDecoratorsEnabled = value;
                    UpdateEnabledStateOnDecorators();
                }
            }
        }

        /// <summary>
        /// <see cref="LeftDecoratorsEnabled"/>
        /// </summary>
        public bool RightDecoratorsEnabled
        {
            get { return m_rightDecoratorsEnabled; }
            set
            {
                if (m_rightDecoratorsEnabled != value)
                {
                    m_rightDecoratorsEnabled = value;
                    UpdateEnabledStateOnDecorators();
                }
            }
        }

        /// <summary>
        /// Decorate screen elements.
        /// </summary>
        public override void Decorate()
        {
            // Both graphs are made visible first. EnforceSideRules can then hide an unsupported
            // side, and the y range is auto-centred last, after the event subscriptions are in
            // place.
            base.Decorate();

            m_rightGraph.Visible = true;
            m_leftGraph.Visible = true;

            m_rightGraph.ToolTip = ToolTip;
            m_leftGraph.ToolTip = ToolTip;
            
            State.SideChanged += State_SideChanged;
            State.FittingDataManager.MaxStableGainAutoCenter.AutoCenterChanged += MaxStableGainAutoCenter_AutoCenterChanged;

            EnforceSideRules(State);

            AutoCenterYAxis();
        }

        /// <summary>
        /// Undecorate screen elements.
        /// </summary>
        public override void UnDecorate()
        {
            // This reverses the subscriptions made in Decorate, then disposes the auto-center
            // object held by the fitting data manager.
            base.UnDecorate();

            m_rightGraph.Visible = false;
            m_leftGraph.Visible = false;

            State.SideChanged -= State_SideChanged;
            State.FittingDataManager.MaxStableGainAutoCenter.AutoCenterChanged -= MaxStableGainAutoCenter_AutoCenterChanged;
            State.FittingDataManager.MaxStableGainAutoCenter.Dispose();

            // Only a tooltip this decorator created for itself is disposed. When the director's
            // tooltip is in use, m_toolTip stays null and that tooltip is left untouched.
            if (m_toolTip != null)
            {
                m_toolTip.Dispose();
                m_toolTip = null;
                m_rightGraph.ToolTip = null;
                m_leftGraph.ToolTip = null;
            }
        }

        /// <summary>
        /// Creates a graphical representation of the model data.
        /// </summary>
        protected void DoConstruction()
        {
            // Both graphs must exist before the memory buttons are linked and before the scrolling
            // decorator is created, because the scrolling decorator takes both graphs.
            Logger.LogDebugEntry("MainGraphDecorator - Begin Construction");

                Logger.LogDebugEntry("MainGraphDecorator - Begin Right Construction");
                DoRightGraphConstruction();
                Logger.LogDebugEntry("MainGraphDecorator - End Right Construction");

                Logger.LogDebugEntry("MainGraphDecorator - Begin Left Construction");
                DoLeftGraphConstruction();
                Logger.LogDebugEntry("MainGraphDecorator - End Left Construction");

                // Each side's memory button decorator holds a reference to the other side's
                // decorator.
                RightMemoryButtonDecorator.OtherSideDecorator = LeftMemoryButtonDecorator;
                LeftMemoryButtonDecorator.OtherSideDecorator = RightMemoryButtonDecorator;

                // The scrolling decorator is created and added only once, even if this method runs
                // again.
                if (m_verticalGraphScrollingDecorator == null)
                {
                    m_verticalGraphScrollingDecorator = new VerticalGraphScrollingDecorator(Controller, m_leftGraph, m_rightGraph, false);
                    // These values match the YAxisCeiling and YAxisFloor overrides, and the 80
                    // span matches the initial -20 to 60 range set in InitializeGraph.
                    m_verticalGraphScrollingDecorator.YAxisCeiling = 90;
                    m_verticalGraphScrollingDecorator.YAxisFloor = -20;
                    m_verticalGraphScrollingDecorator.YGridSpan = 80;
                    m_verticalGraphScrollingDecorator.IsYAxisScrollRangeUpdatedOnMouseDown = false;
                    AddDecorator(m_verticalGraphScrollingDecorator);
                }

                Logger.LogDebugEntry("MainGraphDecorator - Begin Control Creation");

                // The right graph comes before the left in tab order.
                m_rightGraph.TabIndex = 1;
                m_leftGraph.TabIndex = 6;

                // The graphs stay hidden until Decorate runs.
                m_rightGraph.Visible = false;
                m_leftGraph.Visible = false;

                Logger.LogDebugEntry("MainGraphDecorator - End Control Creation");
        
        }

        /// <summary>
        /// Sets up common properties on both a right and left graph.
        /// </summary>
        /// <param name="side">The <see cref="Side"/> indicating which graph to apply properties to.</param>
        /// <param name="graphControl">The InteractiveGraphControl to be initialized.</param>
        protected override void InitializeGraph(Side side, InteractiveGraphControl graphControl)
        {
            base.InitializeGraph(side, graphControl);

            SetXAxisGridLinesForGain(graphControl.XAxis);
            graphControl.YAxis.Label.Value = UITranslator.GetString(InspireStringEnums.InspireStringKeys.SPL);
            // The gain-frequency suffix is added to the x axis label only when an instrument is
            // present on that side. Otherwise the plain Hz label from SetXAxisGridLinesForGain
            // remains.
            if (State.FittingDataManager.GetInstrument(side).Instrument != null)
            {
                graphControl.XAxis.Label.Value = UITranslator.GetString(InspireStringEnums.InspireStringKeys.UNITS_FREQUENCY_HZ) + " - " + UITranslator.GetString(InspireStringEnums.InspireStringKeys.GainFrequency);
            }

            // The initial view spans 80 units: a minimum of -20 gives a maximum of 60. Decorate
            // then replaces this with the auto-centre range.
            graphControl.YAxis.Min = -20;
            graphControl.YAxis.Max = graphControl.YAxis.Min + 80;
            // The aspect ratio is applied alongside LockAspectRatio, which is set when the graph
            // is created.
            graphControl.AspectRatio = Y_AXIS_ASPECT_RATIO_MSG;
        }

        /// <summary>
        /// The ceiling value of the y axis that can be displayed after the user scrolls and/or zooms.
        /// </summary>
        protected override int YAxisCeiling
        {
            get { return 90; }
        }

        /// <summary>
        /// The floor value of the y axis that can be displayed after the user scrolls and/or zooms.
        /// </summary>
        protected override int YAxisFloor
        {
            get { return -20; }
        }

        #endregion MainGraphDecoratorBase Methods

        #region MainMaxStableGainGraphDecorator Methods

        private MemoryButtonDecorator RightMemoryButtonDecorator
        {
            get
            {
                if (m_rightMemoryButtonDecorator == null)
                {
                    m_rightMemoryButtonDecorator = new MemoryButtonDecorator(Controller, m_rightGraph, Side.Right);
                    // Balloons are shown topmost and only for the current item. The shared
                    // mediator coordinates balloons across both sides.
                    m_rightMemoryButtonDecorator.EnableDisplayingMemoryBalloons(PresentBalloonFlags.TopMost | PresentBalloonFlags.OnlyShowCurrentItem, m_memoryEnvironmentBalloonMediator);
                    AddDecorator(m_rightMemoryButtonDecorator);
                }

                return m_rightMemoryButtonDecorator;
            }
        }

        private MemoryButtonDecorator LeftMemoryButtonDecorator
        {
            get
            {
                if (m_leftMemoryButtonDecorator == null)
                {
                    m_leftMemoryButtonDecorator = new MemoryButtonDecorator(Controller, m_leftGraph, Side.Left);
                    m_leftMemoryButtonDecorator.EnableDisplayingMemoryBalloons(PresentBalloonFlags.TopMost | PresentBalloonFlags.OnlyShowCurrentItem, m_memoryEnvironmentBalloonMediator);
                    AddDecorator(m_leftMemoryButtonDecorator);
                }

                return m_leftMemoryButtonDecorator;
            }
        }
        
        private void AutoCenterMenuItem_Click(object sender, System.EventArgs e)
        {
            AutoCenterYAxis();
        }

        /// <summary>
        /// Called whenever a fitting's state changes.
        /// </summary>
        protected virtual void State_SideChanged(System.Object sender, System.EventArgs e)
        {
            EnforceSideRules(State);
        }

        private void MaxStableGainAutoCenter_AutoCenterChanged(object sender, EventArgs e)
        {
            AutoCenterYAxis();
        }

        /// <summary>
        /// The tooltip is chosen in this order: one already created here, then the director's
        /// tooltip, and only then a new one owned by this decorator.
        /// </summary>
        private PFSToolTip ToolTip
        {
            get
            {
                if (m_toolTip != null)
                {
                    return m_toolTip;
                }

                if (BaseDirector != null && BaseDirector.ToolTip != null)
                {
                    return BaseDirector.ToolTip;
                }

                m_toolTip = InspireController.Instance.View.CreateToolTip();

                return m_toolTip;
            }
        }

        /// <summary>
        /// create the right graph, set up graph attributes, and add the rest of the child controls
        /// </summary>
        private void DoRightGraphConstruction()
        {
            // Each graph control is created once. Later calls only refresh its menu, its axes and
            // its memory buttons.
            if (m_rightGraph == null)
            {
                m_rightGraph = new MainGraphControl();
                m_rightGraph.Name = "rightGraph";
                m_rightGraph.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                            | System.Windows.Forms.AnchorStyles.Left)
                            | System.Windows.Forms.AnchorStyles.Right;
                m_rightGraph.LockAspectRatio = true;
                m_rightGraph.BackColor = System.Drawing.Color.Transparent;
                m_rightGraph.GraphLegendMargins = new Zenrovio.Graphing.GraphControl.Margins(2, 0, ThemeManager.Instance.GetButtonThemeImage(ButtonTheme.MemoryButtonPortrait, ButtonImageType.Active).Width + 2, 5);
                m_rightGraph.GridLineLabelMargins = new Zenrovio.Graphing.GraphControl.Margins(3, 0, 0, 3);
                m_rightGraph.Margin = new System.Windows.Forms.Padding(0);
                m_rightGraph.Curves.MultiSelect = false;
            }

            // A new context menu and menu item are built on every construction and replace the
            // previous ones on the graph.
            System.Windows.Forms.MenuItem myMenuItem = new System.Windows.Forms.MenuItem(UITranslator.GetString(InspireStringEnums.InspireStringKeys.AUTO_CENTER_Y_AXIS));
            myMenuItem.Click += new System.EventHandler(AutoCenterMenuItem_Click);
            m_rightGraphContextMenu = new System.Windows.Forms.ContextMenu();
            m_rightGraphContextMenu.MenuItems.Add(myMenuItem);
            m_rightGraph.ContextMenu = m_rightGraphContextMenu;

            InitializeGraph(Side.Right, m_rightGraph);

            RightMemoryButtonDecorator.DoConstruction();
        }

        /// <summary>
        /// create the left graph, set up graph attributes, and add the rest of the child controls
        /// </summary>
        private void DoLeftGraphConstruction()
        {

            if (m_leftGraph == null)
            {
                m_leftGraph = new MainGraphControl();
                m_leftGraph.Name = "leftGraph";
                m_leftGraph.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                            | System.Windows.Forms.AnchorStyles.Left)
                            | System.Windows.Forms.AnchorStyles.Right;
                m_leftGraph.LockAspectRatio = true;
                m_leftGraph.BackColor = System.Drawing.Color.Transparent;
                m_leftGraph.GraphLegendMargins = new Zenrovio.Graphing.GraphControl.Margins(2, 0, ThemeManager.Instance.GetButtonThemeImage(ButtonTheme.MemoryButtonPortrait, ButtonImageType.Active).Width + 2, 5);
                m_leftGraph.GridLineLabelMargins = new Zenrovio.Graphing.GraphControl.Margins(3, 0, 0, 3);
                m_leftGraph.Margin = new System.Windows.Forms.Padding(0);
                m_leftGraph.Curves.MultiSelect = false;
            }

            System.Windows.Forms.MenuItem myMenuItem = new System.Windows.Forms.MenuItem(UITranslator.GetString(InspireStringEnums.InspireStringKeys.AUTO_CENTER_Y_AXIS));
            myMenuItem.Click += new System.EventHandler(AutoCenterMenuItem_Click);
            m_leftGraphContextMenu = new System.Windows.Forms.ContextMenu();
            m_leftGraphContextMenu.MenuItems.Add(myMenuItem);
            m_leftGraph.ContextMenu = m_leftGraphContextMenu;

            InitializeGraph(Side.Left, m_leftGraph);

            LeftMemoryButtonDecorator.DoConstruction();
        }


        private void UpdateEnabledStateOnDecorators()
        {
            // For a single side, only that side's title, memory buttons and scrolling can be
            // enabled, and the opposite side is switched off. In the binaural case each side
            // follows its own flag.
            switch (State.CurrentSide)
            {
                case Side.Left:
                    EnableGraphTitleInteractive(LeftGraph, true);
                    EnableGraphTitleInteractive(RightGraph, false);
                    m_leftMemoryButtonDecorator.EnableMemoryButtons(LeftDecoratorsEnabled);
                    m_rightMemoryButtonDecorator.EnableMemoryButtons(false);
                    m_verticalGraphScrollingDecorator.EnableGraphScrolling(Side.Left, LeftDecoratorsEnabled);
                    m_verticalGraphScrollingDecorator.EnableGraphScrolling(Side.Right, false);
                    break;
                case Side.Right:
                    EnableGraphTitleInteractive(LeftGraph, false);
                    EnableGraphTitleInteractive(RightGraph, true);
                    m_leftMemoryButtonDecorator.EnableMemoryButtons(false);
                    m_rightMemoryButtonDecorator.EnableMemoryButtons(RightDecoratorsEnabled);
                    m_verticalGraphScrollingDecorator.EnableGraphScrolling(Side.Left, false);
                    m_verticalGraphScrollingDecorator.EnableGraphScrolling(Side.Right, RightDecoratorsEnabled);
                    break;
                case Side.Binaural:
                    EnableGraphTitleInteractive(LeftGraph, true);
                    EnableGraphTitleInteractive(RightGraph, true);
                    m_leftMemoryButtonDecorator.EnableMemoryButtons(LeftDecoratorsEnabled);
                    m_rightMemoryButtonDecorator.EnableMemoryButtons(RightDecoratorsEnabled);
                    m_verticalGraphScrollingDecorator.EnableGraphScrolling(Side.Left, LeftDecoratorsEnabled);
                    m_verticalGraphScrollingDecorator.EnableGraphScrolling(Side.Right, RightDecoratorsEnabled);
                    break;
                // For any other side value, all enabled states are left as they were.
                default:
                    break;
            }
        }

        void AutoCenterYAxis()
        {
            // The left graph takes its range from the auto-center values, and the right graph
            // copies the left, so both ears always show the same y range.
            LeftGraph.YAxis.Max = (double)State.FittingDataManager.MaxStableGainAutoCenter.YAxixMax;
            LeftGraph.YAxis.Min = (double)State.FittingDataManager.MaxStableGainAutoCenter.YAxisMin;

            RightGraph.YAxis.Max = LeftGraph.YAxis.Max;
            RightGraph.YAxis.Min = LeftGraph.YAxis.Min;            
        }

        private int InitialGraphWidth
        {
            get
            {
                if (BaseDirector != null)
                {
                    //When using old school fittings, this view is the entire view, and is much much bigger than
                    //the new fitting user control. To make the decorator work properly on the way in, 
                    //we set the initial values to something much smaller. (Experimentation has led to the integer
                    //value being what it was.)
                    return 100;
                }
                // The width is half of the parent control minus 21. For example, a parent 400 wide
                // gives 400 / 2 - 21 = 179.
                return _ParentControl.Width / 2 - 21;
            }
        }
        #endregion MainMaxStableGainGraphDecorator Methods

        #endregion Implementation

    }
}
