/*
 * Builds and manages a two-graph fitting display: a right-side graph and a left-side graph on one
 * parent control, with right, left and binaural select toggle buttons, acoustic option buttons and
 * several helper decorators. Construction creates the graphs, buttons and decorators once the
 * parent control and balloon mediator are stored, then applies the chosen decoration mode.
 * Decorate shows the controls, hooks the fitting state's SideChanged event and the panel's Layout
 * event, and runs EnforceSideRules. EnforceSideRules runs again on each side change and sets which
 * graphs and buttons are visible and which side's memory buttons, titles and scrolling are
 * enabled. UnDecorate and Dispose reverse this work.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Zenrovio.Graphing.GraphControl;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Cloud.Data;
using Zenrovio.Inspire.Controls.General;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.FittingViews.WPF;
using Zenrovio.Inspire.Framework.AudioFilesManagementLogicCore;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Main.FittingDecorators;
using Zenrovio.Shared.Controls.Widgets;

namespace Zenrovio.Inspire.Main
{
    public class LegacyMainGraphDecorator : LegacyMainGraphDecoratorBase, IMainGraphDecorator, IDisposable
    {
        /// <summary>
        /// Fixed control names given to the select buttons and the hosted panel, so the controls
        /// can be found by Name.
        /// </summary>
        public static readonly string RightSelectButtonName = "Right Select Button";
        public static readonly string LeftSelectButtonName = "Left Select Button";
        public static readonly string BinauralSelectButtonName = "Binaural Select Button";
        public static readonly string TargetSelectButtonName = "Target Select Button";
        public static readonly string TargetPanelName = "Target Panel";
        public static readonly string GraphPanelName = "graphPanel";

        /// <summary>
        /// Select toggles created in DoConstruction; their Toggled handlers are detached while
        /// EnforceSideRules sets Active, so code-driven changes do not reach the controller.
        /// </summary>
        private GraphicToggleButton m_rightSelectButton;
        private GraphicToggleButton m_binauralSelectButton;
        private GraphicToggleButton m_leftSelectButton;
        /// <summary>
        /// Set once in Initialize; decides which decorators RefreshBasedOnMainGraphDecorationMode
        /// removes.
        /// </summary>
        private MainGraphDecorationMode _MainGraphDecorationMode;
        private BetweenGraphsDecorator m_betweenGraphsDecorator;
        protected MainGraphControl m_rightGraph;
        protected MainGraphControl m_leftGraph;
        private PFSToolTip m_toolTip;
        /// <summary>
        /// Set only by the parameterless-panel constructor, so Content is null when a caller
        /// supplies its own parent control.
        /// </summary>
        private System.Windows.Forms.Integration.WindowsFormsHost m_graphPanelHost;
        /// <summary>
        /// Container for the graphs and buttons; GraphPanel and InitialGraphWidth read it, so it
        /// must be set before DoConstruction runs.
        /// </summary>
        private Control _ParentControl;
        private VerticalGraphScrollingDecorator m_verticalGraphScrollingDecorator;
        private MemoryButtonDecorator m_rightMemoryButtonDecorator;
        private MemoryButtonDecorator m_leftMemoryButtonDecorator;
        private MemoryEnvironmentBalloonMediator m_memoryEnvironmentBalloonMediator;
        private AcousticOptionsDecorator _AcousticOptionsDecorator;
        /// <summary>
        /// Gate for EnforceSideRules: it returns at once while this is false.
        /// </summary>
        private bool _IsDecorated;
        private bool _IsDisposed;

        #region Methods

        #region Construction
        /// <summary>
        /// Apply Auto Center Values to the graph.
        /// </summary>
        /// <param name="graphControl"></param>
        /// <param name="autoCenterStrategy"></param>
        public static void ApplyAutoCenter(GraphControl graphControl, AutoCenterStrategyBase autoCenterStrategy)
        {
            // Writes the axis only when a bound differs, so matching values leave the graph
            // untouched; Max is written before Min here.
            if (graphControl.YAxis.Max != autoCenterStrategy.YAxisMax || graphControl.YAxis.Min != autoCenterStrategy.YAxisMin)
            {
                graphControl.YAxis.Max = autoCenterStrategy.YAxisMax;
                graphControl.YAxis.Min = autoCenterStrategy.YAxisMin;
            }
        }
        /// <summary>
        /// Apply Auto Center Values to the graph.
        /// </summary>
        /// <param name="graphControl"></param>
        /// <param name="YAxisMin"></param>
        /// <param name="YAxisMax"></param>
        public static void ApplyAutoCenter(GraphControl graphControl, int YAxisMin, int YAxisMax)
        {
            // Same check as the other overload but with explicit bounds, and Min is written before
            // Max.
            if (graphControl.YAxis.Min != YAxisMin || graphControl.YAxis.Max != YAxisMax)
            {
                graphControl.YAxis.Min = YAxisMin;
                graphControl.YAxis.Max = YAxisMax;
            }
        }
        #region LegacyConstruction

        public LegacyMainGraphDecorator(InspireFittingController controller)
            : base(controller)
        {
            // The panel is double-buffered and wrapped in a WindowsFormsHost so WPF code can place
            // it through Content.
            Panel graphPanel = new Zenrovio.Shared.Controls.Widgets.DoubleBufferedPanel { Name = GraphPanelName };
            m_graphPanelHost = new NoFlickerWindowsFormsHost { Child = graphPanel };
            InspireView.ApplyDefaultFontToWindowsFormsHost(m_graphPanelHost);
            // Normal mode means RefreshBasedOnMainGraphDecorationMode is skipped during
            // Initialize.
            Initialize(graphPanel, MainGraphDecorationMode.Normal);
        }

        #endregion

        public LegacyMainGraphDecorator(Control parentControl, InspireFittingController controller, MainGraphDecorationMode mainGraphDecorationMode)
            : base(controller)
        {
            Initialize(parentControl, mainGraphDecorationMode);
        }

        /// <summary>
        /// The order matters: the mode and parent must be stored first because GraphPanel,
        /// InitialGraphWidth and ToolTip read _ParentControl during construction, and the balloon
        /// mediator must exist before the memory button decorators are created lazily in
        /// DoRightGraphConstruction and DoLeftGraphConstruction, since they receive it.
        /// </summary>
        private void Initialize(Control parentControl, MainGraphDecorationMode mainGraphDecorationMode)
        {
            _MainGraphDecorationMode = mainGraphDecorationMode;
            _ParentControl = parentControl;

            m_memoryEnvironmentBalloonMediator = new MemoryEnvironmentBalloonMediator(Controller.EnvironmentChangeObserver);

            DoConstruction();
            // Normal mode has no case in RefreshBasedOnMainGraphDecorationMode, so the call is
            // only made for the other modes.
            if (MainGraphDecorationMode != MainGraphDecorationMode.Normal)
            {
                RefreshBasedOnMainGraphDecorationMode();
            }

            CreateGraphDecorators();
        }

        #endregion

        public object Content
        {
            // Null unless this instance was built with the constructor that creates its own panel
            // and host.
            get { return m_graphPanelHost; }
        }

        public override GraphControl RightGraph { get { return m_rightGraph; } }
        public override GraphControl LeftGraph { get { return m_leftGraph; } }
        public GraphicToggleButton RightSelectButton { get { return m_rightSelectButton; } }
        public GraphicToggleButton BinauralSelectButton { get { return m_binauralSelectButton; } }
        public GraphicToggleButton LeftSelectButton { get { return m_leftSelectButton; } }
        public MainGraphDecorationMode MainGraphDecorationMode { get { return _MainGraphDecorationMode; } }

        public override VerticalGraphScrollingDecorator VerticalGraphScrollingDecorator { get { return m_verticalGraphScrollingDecorator; } }



        #region IGraphDecorator Implementation
        #region View To Controller
        #region Public Methods
        /// <summary>
        /// Has no body, so calling it changes nothing.
        /// </summary>
        public void RestoreBinauralSupportedSide()
        {
        }

        public void SetBinauralSelectEnabled(Boolean value)
        {
            this.BinauralSelectButton.Enabled = value;
        }

        public void SetBestFitTargetMatchVisible(bool value)
        {
            // Needs DoConstruction to have created the between-graphs decorator.
            m_betweenGraphsDecorator.EntireBetweenGraphBestFitPanel.Visible = value;
        }

        public void UpdateOnInstrumentChanged()
        {
            // The scrolling decorator's state is saved and it is taken off while both graphs are
            // rebuilt, then put back only if it was on before, so the call leaves its state as it
            // found it.
            bool vgsIsDecorated = m_verticalGraphScrollingDecorator.IsDecorated;

            if (m_verticalGraphScrollingDecorator.IsDecorated)
                m_verticalGraphScrollingDecorator.UnDecorate();

            // The graphs themselves are created only on the first call; these calls rerun
            // InitializeGraph and the memory button construction on the existing graphs.
            DoRightGraphConstruction();
            DoLeftGraphConstruction();

            if (vgsIsDecorated)
                m_verticalGraphScrollingDecorator.Decorate();

            // Side rules are reapplied after the rebuild, so visibility and enabled states follow
            // the current fitting state before the base instrument-change undecoration runs.
            EnforceSideRules(State);
            UnDecorateOnInstrumentChanged();
        }

        public void RefreshBasedOnMainGraphDecorationMode()
        {
            // Each mode removes a different set of decorators; Normal and any other mode fall
            // through and change nothing.
            switch (MainGraphDecorationMode)
            {
                case MainGraphDecorationMode.ViewGraphsDialog:
                    m_betweenGraphsDecorator.UnDecorate();
                    _AcousticOptionsDecorator.UnDecorate();
                    break;
                // The speech mapping wizard strips the most: besides the between-graphs and
                // acoustic panels, each memory button decorator that is on is taken off and
                // removed from the decorator list, and both side graph decorators are undecorated
                // with true.
                case MainGraphDecorationMode.SpeechMappingWizardGraphs:
                    m_betweenGraphsDecorator.UnDecorate();
                    _AcousticOptionsDecorator.UnDecorate();
                    // Reading RightMemoryButtonDecorator or LeftMemoryButtonDecorator creates and
                    // registers the decorator if it does not exist yet.
                    if (RightMemoryButtonDecorator.IsDecorated)
                    {
                        RightMemoryButtonDecorator.UnDecorate();
                        RemoveDecorator(RightMemoryButtonDecorator);
                    }
                    if (LeftMemoryButtonDecorator.IsDecorated)
                    {
                        LeftMemoryButtonDecorator.UnDecorate();
                        RemoveDecorator(LeftMemoryButtonDecorator);
                    }
                    if (LeftGraphDecorator != null)
                    {
                        LeftGraphDecorator.UnDecorate(true);
                    }
                    if (RightGraphDecorator != null)
                    {
                        RightGraphDecorator.UnDecorate(true);
                    }
                    break;
                // Toolbox mode keeps the between-graphs panel but clears the TopMost balloon flag
                // on both sides, while keeping every other balloon flag.
                case MainGraphDecorationMode.Toolbox:
                    _AcousticOptionsDecorator.UnDecorate();
                    ChangeMemoryBalloonTopMost(Side.Left, false);
                    ChangeMemoryBalloonTopMost(Side.Right, false);
                    break;
            }
        }

        protected override void OnDirectorChanged()
        {
            // Base handling runs first, so the side rules below read the director that has just
            // been set.
            base.OnDirectorChanged();
            EnforceSideRules(State);
        }
        
        /// <summary>
        /// Enforce the current Supported Side rules.
        /// </summary>
        public virtual void EnforceSideRules(FittingModel state)
        {
            // Decorate sets IsDecorated before it calls this method, so the first real run happens
            // during Decorate.
            if (!_IsDecorated) return;
            
            //get our supported side info
            SideHelper supportedSides = new SideHelper(state.SupportedSide);
            // Starts with no sides and gains Left and/or Right below for each graph left visible.
            SideHelper visibleSides = new SideHelper(); // this enum will help distinguish visible sides
            
            //hide graphs that are not in our supported sides
            foreach (Side supportedSide in SideHelper.BinauralSingleSideIterator)
            {
                GraphControl graph = this.GetGraph(supportedSide);
                if (graph != null)
                {
                    // With no director, both graphs count as allowed, so only the supported sides
                    // decide visibility.
                    bool useDirector = true;
                    if (BaseDirector != null)
                    {
                        useDirector = supportedSide == Side.Left ? BaseDirector.ShowLeftSideGraph : BaseDirector.ShowRightSideGraph;
                    }
                    // A graph is visible only when the fitting's supported sides include it and
                    // the director also shows it; for example, a right-only fitting hides the left
                    // graph even if the director would show it.
                    bool visible = graph.Visible = supportedSides.IsSideIncluded(supportedSide) && useDirector;

                    // track visible sides
                    if (visible)
                    {
                        visibleSides.Add(supportedSide);
                    }
                }
            }

            if (m_rightSelectButton != null)
            {
                // The right button is brought to the front whenever it is shown, so it stays above
                // the graph it overlaps.
                m_rightSelectButton.Visible = visibleSides.IsSideIncluded(Side.Right);
                if (m_rightSelectButton.Visible) { m_rightSelectButton.BringToFront(); }
            }

            if (m_leftSelectButton != null)
            {
                m_leftSelectButton.Visible = visibleSides.IsSideIncluded(Side.Left);
            }
            if (m_binauralSelectButton != null)
            {
                // The binaural button shows only when the collected visible sides equal Binaural;
                // one visible graph hides it.
                m_binauralSelectButton.Visible = (visibleSides.Side == Side.Binaural);
            }

            //enforce rules in our decorators
            m_betweenGraphsDecorator.EnforceSideRules();
            _AcousticOptionsDecorator.UpdateControls();

            //No cross-talk of the visual representation check button to the toggle button.
            this.m_rightSelectButton.Toggled -= new EventHandler(m_rightSelectButton_Toggled);
            this.m_leftSelectButton.Toggled -= new EventHandler(m_leftSelectButton_Toggled);
            this.m_binauralSelectButton.Toggled -= new EventHandler(m_binauralSelectButton_Toggled);

            // Exactly one select button is made active for each current side; the inactive side
            // also loses title interaction, memory buttons and vertical scrolling, while Binaural
            // enables both sides.
            switch (state.CurrentSide)
            {
                case Side.Binaural:
                    this.m_rightSelectButton.Active = false;
                    this.m_leftSelectButton.Active = false;
                    this.m_binauralSelectButton.Active = true;
                    this.EnableGraphTitleInteractive(this.LeftGraph, true);
                    this.EnableGraphTitleInteractive(this.RightGraph, true);
                    this.m_leftMemoryButtonDecorator.EnableMemoryButtons(true);
                    this.m_rightMemoryButtonDecorator.EnableMemoryButtons(true);
                    this.m_verticalGraphScrollingDecorator.EnableGraphScrolling(Side.Binaural, true);
                    break;
                case Side.Left:
                    this.m_leftSelectButton.Active = true;
                    this.m_rightSelectButton.Active = false;
                    this.m_binauralSelectButton.Active = false;
                    this.EnableGraphTitleInteractive(this.LeftGraph, true);
                    this.EnableGraphTitleInteractive(this.RightGraph, false);
                    this.m_leftMemoryButtonDecorator.EnableMemoryButtons(true);
                    this.m_rightMemoryButtonDecorator.EnableMemoryButtons(false);
                    this.m_verticalGraphScrollingDecorator.EnableGraphScrolling(Side.Left, true);
                    this.m_verticalGraphScrollingDecorator.EnableGraphScrolling(Side.Right, false);
                    break;
                case Side.Right:
                    this.m_rightSelectButton.Active = true;
                    this.m_leftSelectButton.Active = false;
                    this.m_binauralSelectButton.Active = false;
                    this.EnableGraphTitleInteractive(this.LeftGraph, false);
                    this.EnableGraphTitleInteractive(this.RightGraph, true);
                    this.m_leftMemoryButtonDecorator.EnableMemoryButtons(false);
                    this.m_rightMemoryButtonDecorator.EnableMemoryButtons(true);
                    this.m_verticalGraphScrollingDecorator.EnableGraphScrolling(Side.Left, false);
                    this.m_verticalGraphScrollingDecorator.EnableGraphScrolling(Side.Right, true);
                    break;
            }

            // Handlers are reattached once the Active values are settled, so later user clicks
            // reach the controller again.
            this.m_rightSelectButton.Toggled += new EventHandler(m_rightSelectButton_Toggled);
            this.m_leftSelectButton.Toggled += new EventHandler(m_leftSelectButton_Toggled);
            this.m_binauralSelectButton.Toggled += new EventHandler(m_binauralSelectButton_Toggled);

            // Mode-specific removals are applied again after the side rules, then the panel is
            // invalidated so it repaints with the new visibility.
            RefreshBasedOnMainGraphDecorationMode();

            GraphPanel.Invalidate();
        }

        public void SetEnableStateOfAllMemoryButtons(Side side, Boolean enabledState)
        {
            // Sides other than Right and Left are ignored.
            switch (side)
            {
                case Side.Right:
                    m_rightMemoryButtonDecorator.EnableMemoryButtons(enabledState);
                    break;
                case Side.Left:
                    m_leftMemoryButtonDecorator.EnableMemoryButtons(enabledState);
                    break;
            }
        }

        /// <summary>
        /// The override is applied to the chosen side's decorator, then the disabled linking side
        /// list of both decorators is updated.
        /// </summary>
        public void SetOverrideEnabledStateOfAllMemoryButtons(Side side, bool enabledState, Boolean doOverride)
        {
            switch (side)
            {
                case Side.Right:
                    m_rightMemoryButtonDecorator.SetOverrideEnabledState(enabledState, doOverride);
                    break;
                case Side.Left:
                    m_leftMemoryButtonDecorator.SetOverrideEnabledState(enabledState, doOverride);
                    break;
                // Binaural or any other side returns here, before the linking lists are touched.
                default:
                    return;
            }

            // Only two combinations change the lists: an override that disables adds the side to
            // both, and an enable without override removes it from both; the other two
            // combinations leave them unchanged.
            if (!enabledState && doOverride)
            {
                m_rightMemoryButtonDecorator.AddDisabledLinkingSides(side);
                m_leftMemoryButtonDecorator.AddDisabledLinkingSides(side);
            }
            else if (enabledState && !doOverride)
            {
                m_rightMemoryButtonDecorator.RemoveDisabledLinkingSides(side);
                m_leftMemoryButtonDecorator.RemoveDisabledLinkingSides(side);
            }
        }

        public void ChangeMemoryBalloonShowMode(Side side, bool onlyShowCurrentItem)
        {
            switch (side)
            {
                case Side.Left:
                    ChangeMemoryBalloonPresentationFlag(LeftMemoryButtonDecorator, onlyShowCurrentItem);
                    break;
                case Side.Right:
                    ChangeMemoryBalloonPresentationFlag(RightMemoryButtonDecorator, onlyShowCurrentItem);
                    break;
            }
        }

        /// <summary>
        /// Sets or clears just the OnlyShowCurrentItem bit; for example, flags of TopMost stay
        /// TopMost when the bit is cleared and become TopMost | OnlyShowCurrentItem when it is set.
        /// </summary>
        private void ChangeMemoryBalloonPresentationFlag(MemoryButtonDecorator memoryButtonDecorator, bool onlyShowCurrentItem)
        {
            if (onlyShowCurrentItem)
            {
                memoryButtonDecorator.PresentBalloonFlags |= PresentBalloonFlags.OnlyShowCurrentItem;
            }
            else
            {
                memoryButtonDecorator.PresentBalloonFlags &= ~PresentBalloonFlags.OnlyShowCurrentItem;
            }
        }

        /// <summary>
        /// Left and Right map to their memory decorator; any other side does nothing.
        /// </summary>
        private void ChangeMemoryBalloonTopMost(Side side, bool topMost)
        {
            switch (side)
            {
                case Side.Left:
                    ChangeMemoryBalloonTopMostFlag(LeftMemoryButtonDecorator, topMost);
                    break;
                case Side.Right:
                    ChangeMemoryBalloonTopMostFlag(RightMemoryButtonDecorator, topMost);
                    break;
            }
        }

        /// <summary>
        /// Sets or clears only the TopMost bit, leaving other presentation flags unchanged.
        /// </summary>
        private void ChangeMemoryBalloonTopMostFlag(MemoryButtonDecorator memoryButtonDecorator, bool topMost)
        {
            if (topMost)
            {
                memoryButtonDecorator.PresentBalloonFlags |= PresentBalloonFlags.TopMost;
            }
            else
            {
                memoryButtonDecorator.PresentBalloonFlags &= ~PresentBalloonFlags.TopMost;
            }
        }

        public void SetAudiometerManager(InSituAudiometerManager sideAudiometerManager, Side side, InSituAudiometerManager oppositeSideAudiometerManager)
        {
            // This class always throws here.
            throw new NotSupportedException(); //This is not implementated nor will it ever be implemented in legacy.
        }
        #endregion

        #region Decorate / Undecorate

        /// <summary>
        /// Default Decorate method.
        /// </summary>
        public override void Decorate()
        {
            // Calling it again while decorated returns at once, so events are never hooked twice.
            if (this.IsDecorated) return;
            base.Decorate();

            //put back on the controls
            this.m_rightGraph.Visible = true;
            this.m_leftGraph.Visible = true;
            this.m_rightSelectButton.Visible = true;
            this.m_binauralSelectButton.Visible = true;
            this.m_leftSelectButton.Visible = true;

            //set the tooltip
            this.m_rightGraph.ToolTip = this.ToolTip;
            // Both graphs share the one lazily created tooltip.
            this.m_leftGraph.ToolTip = this.ToolTip;

            //hook up events
            this.State.SideChanged += new EventHandler(this.State_SideChanged);
            this.GraphPanel.Layout += new LayoutEventHandler(this.graphPanel_Layout);
            // PerformLayout runs graphPanel_Layout right away, so the graphs and buttons are sized
            // before the side rules set visibility.
            this.GraphPanel.PerformLayout();

            //set isdecorated (required for EnforceSideRules)
            this.IsDecorated = true;

            //Put the controls in their proper place based on the Supported Side.
            this.EnforceSideRules(State);

            this.RefreshBasedOnMainGraphDecorationMode();

            // Side graph decorators are rebuilt last, after visibility and mode rules are in
            // place.
            this.ResyncDecorators();

        }

        /// <summary>
        /// Default UnDecorate method.
        /// </summary>
        public override void UnDecorate()
        {
            // Does nothing if already undecorated, which keeps event hookup and removal balanced.
            if (!this.IsDecorated) return;
            base.UnDecorate();

            //take off the controls
            this.m_rightGraph.Visible = false;
            this.m_leftGraph.Visible = false;
            this.m_rightSelectButton.Visible = false;
            this.m_binauralSelectButton.Visible = false;
            this.m_leftSelectButton.Visible = false;

            //undo events
            this.State.SideChanged -= new EventHandler(this.State_SideChanged);
            // Removing a new delegate instance works because delegates with the same target and
            // method compare equal.
            this.GraphPanel.Layout -= new LayoutEventHandler(this.graphPanel_Layout);

            //in order to decorate we will need to re-enforce supported sides
            this.IsDecorated = false;
        }
        #endregion
        #endregion
        #endregion

        #region Private Methods

        /// <summary>
        /// Do the main construction.
        /// </summary>
        protected void DoConstruction()
        {
            // Graphs are built before any buttons or decorators because later steps read their
            // sizes and pass them to decorators.
            Logger.LogDebugEntry("MainGraphDecorator - Begin Right Construction");
            //cache this control instance
            DoRightGraphConstruction();
            Logger.LogDebugEntry("MainGraphDecorator - End Right Construction");
            Logger.LogDebugEntry("MainGraphDecorator - Begin Left Construction");
            DoLeftGraphConstruction();
            Logger.LogDebugEntry("MainGraphDecorator - End Left Construction");

            // turn off LayoutSentries
            using (new LayoutSentry(this.GraphPanel, false))
            using (new LayoutSentry(this.RightGraph, false))
            using (new LayoutSentry(this.LeftGraph, false))
            {

                Logger.LogDebugEntry("MainGraphDecorator - Begin Control Creation");
                //set the opposing sides
                this.RightMemoryButtonDecorator.OtherSideDecorator = LeftMemoryButtonDecorator;
                // Each memory decorator is linked to the opposite side's decorator; reading these
                // properties also creates them if needed.
                this.LeftMemoryButtonDecorator.OtherSideDecorator = RightMemoryButtonDecorator;
                // The scrolling and acoustic decorators are created and registered only once, even
                // if construction runs again.
                if (m_verticalGraphScrollingDecorator == null)
                {
                    m_verticalGraphScrollingDecorator = new VerticalGraphScrollingDecorator(this.Controller, m_leftGraph, m_rightGraph, false);
                    this.AddDecorator(m_verticalGraphScrollingDecorator);
                }
                #region Acoustic Options Construction
                if (this._AcousticOptionsDecorator == null)
                {
                    this._AcousticOptionsDecorator = new AcousticOptionsDecorator(Controller);
                    AddDecorator(this._AcousticOptionsDecorator);
                }
                #endregion

                #region Right Construction

                //create the right side select button
                this.m_rightSelectButton = new GraphicToggleButton();
                // Anchored top-right so it stays at the right edge of its area on resize; the left
                // button keeps the default anchor and is placed by graphPanel_Layout.
                this.m_rightSelectButton.Anchor = AnchorStyles.Right | AnchorStyles.Top;
                this.m_rightSelectButton.Name = RightSelectButtonName;
                ThemeManager.Instance.ApplyTheme(this.m_rightSelectButton, ButtonTheme.GraphSelectionToggleRight);
                this.m_rightSelectButton.BackColor = Color.White;
                this.m_rightSelectButton.Toggled += new EventHandler(this.m_rightSelectButton_Toggled);
                this.SetToolTip(this.m_rightSelectButton, UITranslator.GetString(InspireStringEnums.InspireStringKeys.MAIN_GRAPH_DECORATOR_LEGACY_TOOLTIP_RIGHT_SELECT));
                #endregion

                #region Left Construction

                //create the left side select button
                this.m_leftSelectButton = new GraphicToggleButton();
                this.m_leftSelectButton.Name = LeftSelectButtonName;
                ThemeManager.Instance.ApplyTheme(this.m_leftSelectButton, ButtonTheme.GraphSelectionToggleLeft);
                this.m_leftSelectButton.BackColor = Color.White;
                this.m_leftSelectButton.Toggled += new EventHandler(this.m_leftSelectButton_Toggled);
                this.SetToolTip(this.m_leftSelectButton, UITranslator.GetString(InspireStringEnums.InspireStringKeys.MAIN_GRAPH_DECORATOR_LEGACY_TOOLTIP_LEFT_SELECT));
                #endregion

                #region Binaural Construction

                //create the binarual side select button
                this.m_binauralSelectButton = new GraphicToggleButton();
                this.m_binauralSelectButton.Name = BinauralSelectButtonName;
                ThemeManager.Instance.ApplyTheme(this.m_binauralSelectButton, ButtonTheme.SideSelectionBinauralSmallStatus);
                // Centers the button in the 21-pixel strip after the first graph width; for a
                // 800-wide parent, InitialGraphWidth is 379, and a 15-wide button gets Left 379 +
                // (21 - 15) / 2 = 382.
                this.m_binauralSelectButton.Left = InitialGraphWidth + (21 - this.m_binauralSelectButton.Width) / 2;
                this.m_binauralSelectButton.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                this.m_binauralSelectButton.BackColor = Color.White;
                this.m_binauralSelectButton.Toggled += new EventHandler(this.m_binauralSelectButton_Toggled);
                this.SetToolTip(this.m_binauralSelectButton, UITranslator.GetString(InspireStringEnums.InspireStringKeys.MAIN_GRAPH_DECORATOR_LEGACY_TOOLTIP_BINAURAL_SELECT));
                #endregion

                // All controls start hidden; Decorate and EnforceSideRules decide later what
                // appears.
                this.m_rightSelectButton.Visible = false;
                this.m_rightGraph.Visible = false;
                this.m_binauralSelectButton.Visible = false;
                this.m_leftSelectButton.Visible = false;
                this.m_leftGraph.Visible = false;

                GraphicButton leftSideAcousticOptionsButton = _AcousticOptionsDecorator.GetAcousticOptionsButton(Side.Left);
                // Placed 8 pixels above the graph's bottom edge; for a 400-high graph and a
                // 24-high button, Y is 368, and the bottom anchor keeps that gap when the graph's
                // height changes.
                leftSideAcousticOptionsButton.Location = new Point(
                    this.m_leftSelectButton.Width / 2 + 8,
                    this.m_leftGraph.Height - leftSideAcousticOptionsButton.Height - 8);
                leftSideAcousticOptionsButton.Anchor = AnchorStyles.Left | AnchorStyles.Bottom;

                GraphicButton rightSideAcousticOptionsButton = _AcousticOptionsDecorator.GetAcousticOptionsButton(Side.Right);
                // The right button sits 8 pixels from the left and bottom edges of the right
                // graph.
                rightSideAcousticOptionsButton.Location = new Point(8, this.m_rightGraph.Height - rightSideAcousticOptionsButton.Height - 8);
                rightSideAcousticOptionsButton.Anchor = AnchorStyles.Left | AnchorStyles.Bottom;

                //Right-to-left controls in order to make front-most controls ordered properly
                this.GraphPanel.Controls.Add(this.m_rightSelectButton);
                // Each acoustic options button is a child of its graph, not of the panel, so it
                // moves with that graph.
                this.RightGraph.Controls.Add(rightSideAcousticOptionsButton);
                this.GraphPanel.Controls.Add(this.m_rightGraph);
                this.GraphPanel.Controls.Add(this.m_binauralSelectButton);
                this.GraphPanel.Controls.Add(this.m_leftSelectButton);
                this.LeftGraph.Controls.Add(leftSideAcousticOptionsButton);
                this.GraphPanel.Controls.Add(this.m_leftGraph);

                //add between panel
                if (m_betweenGraphsDecorator == null)
                {
                    // The between-graphs panel starts 2 pixels below the binaural button's bottom
                    // edge, so it needs the button's final size and position and is made after the
                    // button.
                    m_betweenGraphsDecorator = new BetweenGraphsDecorator(
                        this.Controller,
                        this.ToolTip,
                        this.GraphPanel,
                        this.MainGraphDecorationMode,
                        this.m_binauralSelectButton.Top + this.m_binauralSelectButton.Height + 2);
                    AddDecorator(m_betweenGraphsDecorator);
                }

                //order the tab strops
                this.m_rightGraph.TabIndex = 1;
                // The tab order runs right graph, right button, binaural, left button,
                // between-graphs panel, left graph.
                this.m_rightSelectButton.TabIndex = 2;
                this.m_binauralSelectButton.TabIndex = 3;
                this.m_leftSelectButton.TabIndex = 4;
                this.m_betweenGraphsDecorator.EntireBetweenGraphBestFitPanel.TabIndex = 5;
                this.m_leftGraph.TabIndex = 6;

                Logger.LogDebugEntry("MainGraphDecorator - End Control Creation");
            }
        }
       
        /// <summary>
        /// Get the appropriate best fit display tool tip string from the given side.
        /// </summary>
        /// <param name="side"></param>
        /// <returns></returns>
        private String GetBestFitToolTipString(Side side)
        {
            // Maps each side to its hide-tooltip text; any side not listed returns null.
            switch (side)
            {
                case Side.Left:
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.MAIN_AND_SPEECH_VIEW_GRAPH_SELECTION_GATE_HIDE_LEFT_TOOLTIP);
                case Side.Right:
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.MAIN_AND_SPEECH_VIEW_GRAPH_SELECTION_GATE_HIDE_RIGHT_TOOLTIP);
                case Side.Binaural:
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.MAIN_AND_SPEECH_VIEW_GRAPH_SELECTION_GATE_HIDE_BINAURAL_TOOLTIP);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Created on first read, and needs m_rightGraph to exist by then; the decorator shows
        /// balloons as TopMost through the shared mediator and is added to the decorator list.
        /// </summary>
        private MemoryButtonDecorator RightMemoryButtonDecorator
        {
            get
            {
                if (null == m_rightMemoryButtonDecorator)
                {
                    m_rightMemoryButtonDecorator = new MemoryButtonDecorator(Controller, m_rightGraph, Side.Right);
                    m_rightMemoryButtonDecorator.EnableDisplayingMemoryBalloons(PresentBalloonFlags.TopMost, m_memoryEnvironmentBalloonMediator);
                    AddDecorator(m_rightMemoryButtonDecorator);
                }

                return m_rightMemoryButtonDecorator;
            }
        }

        /// <summary>
        /// Same lazy creation as the right side, bound to m_leftGraph and Side.Left.
        /// </summary>
        private MemoryButtonDecorator LeftMemoryButtonDecorator
        {
            get
            {
                if (null == m_leftMemoryButtonDecorator)
                {
                    m_leftMemoryButtonDecorator = new MemoryButtonDecorator(Controller, m_leftGraph, Side.Left);
                    m_leftMemoryButtonDecorator.EnableDisplayingMemoryBalloons(PresentBalloonFlags.TopMost, m_memoryEnvironmentBalloonMediator);
                    AddDecorator(m_leftMemoryButtonDecorator);
                }

                return m_leftMemoryButtonDecorator;
            }
        }

        public bool IsDecorated
        {
            get { return _IsDecorated; }
            // Only this class changes the flag, in Decorate and UnDecorate.
            private set { _IsDecorated = value; }
        }

        #endregion
        #region Events

        #region SelectButton Events

        private void m_rightSelectButton_Toggled(object sender, EventArgs e)
        {
            // Clicking the active button toggles it off; this puts it back to active with the
            // handler detached so no second event fires, keeping one side selected.
            if (!m_rightSelectButton.Active)
            {
                this.m_rightSelectButton.Toggled -= new EventHandler(this.m_rightSelectButton_Toggled);
                this.m_rightSelectButton.Active = true;
                this.m_rightSelectButton.Toggled += new EventHandler(this.m_rightSelectButton_Toggled);
            }
            else
            {
                // A click that made the button active reports the gesture; if this causes
                // State.SideChanged, EnforceSideRules then sets the other buttons inactive.
                this.Controller.Gesture_SelectRightSideButtonClicked();
            }
        }

        /// <summary>
        /// Same rule as the right button: a click on the active binaural button is undone, and only
        /// a newly active one is reported.
        /// </summary>
        private void m_binauralSelectButton_Toggled(object sender, EventArgs e)
        {
            if (!m_binauralSelectButton.Active)
            {
                this.m_binauralSelectButton.Toggled -= new EventHandler(this.m_binauralSelectButton_Toggled);
                this.m_binauralSelectButton.Active = true;
                this.m_binauralSelectButton.Toggled += new EventHandler(this.m_binauralSelectButton_Toggled);
            }
            else
            {
                this.Controller.Gesture_SelectBinauralSideButtonClicked();
            }
        }

        /// <summary>
        /// Same rule for the left button.
        /// </summary>
        private void m_leftSelectButton_Toggled(object sender, EventArgs e)
        {
            if (!m_leftSelectButton.Active)
            {
                this.m_leftSelectButton.Toggled -= new EventHandler(this.m_leftSelectButton_Toggled);
                this.m_leftSelectButton.Active = true;
                this.m_leftSelectButton.Toggled += new EventHandler(this.m_leftSelectButton_Toggled);
            }
            else
            {
                this.Controller.Gesture_SelectLeftSideButtonClicked();
            }
        }
        #endregion
        #region Context Menu Methods
        private void UpdateSpeechSinusoidStatus(Side side, MenuItem speechMenuItem, MenuItem sinusoidMenuItem)
        {
            MenuItem_Display_Speech speechMenuCommand = new MenuItem_Display_Speech();

            // A nonzero EnabledState enables the item; a nonzero RadioState sets both Checked and
            // RadioCheck, so the item shows as a radio choice only while selected.
            speechMenuItem.Enabled = (speechMenuCommand.EnabledState() != 0);
            speechMenuItem.Checked = speechMenuItem.RadioCheck = speechMenuCommand.RadioState() != 0;
            MenuItem_Display_Sinusoid sinusoidMenuCommand = new MenuItem_Display_Sinusoid();

            sinusoidMenuItem.Enabled = (sinusoidMenuCommand.EnabledState() != 0);
            sinusoidMenuItem.Checked = sinusoidMenuItem.RadioCheck = (sinusoidMenuCommand.RadioState() != 0);
        }

        private void UpdateMulticurveStatus(Side side, MenuItem multicurveMenuItem)
        {
            MenuItem_Display_GV_Multicurve multicurveMenuCommand = new MenuItem_Display_GV_Multicurve();

            // Uses CheckedState instead of RadioState, so this item acts as an ordinary check
            // item.
            multicurveMenuItem.Enabled = (multicurveMenuCommand.EnabledState() != 0);
            multicurveMenuItem.Checked = (multicurveMenuCommand.CheckedState() != 0);
        }
        #endregion
        #region Colours and Stuff
        private void GetColors(Side side, out Color backgroundColorBegin, out Color backgroundColorEnd)
        {
            // Unselected colors are the default; they are replaced by the selected pair when the
            // current side includes the given side.
            backgroundColorBegin = ColorTheme.GetColor(ThemeColor.GraphControlCenterBackground);
            backgroundColorEnd = ColorTheme.GetColor(ThemeColor.GraphControlBackground);
            if (new SideHelper(this.State.CurrentSide).IsSideIncluded(side))
            {
                backgroundColorBegin = ColorTheme.GetColor(ThemeColor.GraphControlCenterSelectedBackground);
                backgroundColorEnd = ColorTheme.GetColor(ThemeColor.GraphControlSelectedBackground);
            }
        }

        #endregion

        #region GraphPanel and State Events
        protected virtual void graph_Paint(Object sender, PaintEventArgs e)
        {
            if (sender is Control)
            {
                // Fills the whole client area with white before the graph's own drawing.
                Control control = sender as Control;

                using (Brush paintBrush = new SolidBrush(Color.White))
                {
                    e.Graphics.FillRectangle(paintBrush, control.ClientRectangle);
                }
            }
        }

        /// <summary>
        /// Calculate additional width the graph will need to take on.
        /// 
        /// Calculations: Maths
        /// 1) Take out the margin to get the height of the drawable area
        /// 2) Use the keepYAxiz scale to determine what the width needs to be.
        /// 3) Add the Margin to the width keepYAxix calculation to get the total width this graph should have.
        /// 4) Subtract out the InitialGraphWidth = NormalGraphWidth to get the desired extra width.
        /// </summary>
        /// <param name="graph"></param>
        private int CalculateDesiredExtraWidth(GraphControl graph)
        {
            // Worked example: a 600-high panel with 100 of height margins leaves 500; at ratio 1.0
            // that gives 500 wide, plus 60 of width margins makes 560; with an 800-wide panel
            // NormalGraphWidth is 379, so the extra is 181.
            double totalMarginWidth = graph.AxisLabelMargins.Left + graph.AxisLabelMargins.Right +
                graph.GraphLegendMargins.Left + graph.GraphLegendMargins.Right;

            double totalMarginHeight = ((Zenrovio.Graphing.GraphControl.Label)graph.Title).Font.Height + graph.AxisLabelMargins.Top + graph.AxisLabelMargins.Bottom +
                graph.GraphLegendMargins.Top + graph.GraphLegendMargins.Bottom;

            double desiredDrawableAreaHeight = this.GraphPanel.Height - totalMarginHeight;
            double desiredKeepYAxisXAxisSizeVal = desiredDrawableAreaHeight / TargetedAspectRatio;
            int desiredDrawingWidthWithKeepYAxis = (int)(desiredKeepYAxisXAxisSizeVal + totalMarginWidth);

            int desiredExtraWidth = desiredDrawingWidthWithKeepYAxis - NormalGraphWidth;
            // A graph that fits its normal width asks for no extra, never a negative amount.
            if (desiredExtraWidth < 0)
            {
                desiredExtraWidth = 0;
            }


            //If this means that the width will be too small.
            int minimumGraphWidth = 300;
            // Caps the extra so the other graph keeps at least 300 pixels; in the example, 379 -
            // 181 = 198 is under 300, so the extra becomes 379 - 300 = 79.
            int testGraphWidth = NormalGraphWidth - desiredExtraWidth;
            if (testGraphWidth < minimumGraphWidth)
            {
                desiredExtraWidth = NormalGraphWidth - minimumGraphWidth;
            }


            return desiredExtraWidth;
        }

        /// <summary>
        /// Half the panel width minus 21, the same value as InitialGraphWidth, so the two graphs
        /// leave a 42-pixel central strip.
        /// </summary>
        private int NormalGraphWidth { get { return GraphPanel.Width / 2 - 21; } }

        /// <summary>
        /// When the Left and Right sides are not enabled will we grow to this aspect ratio. 
        /// </summary>
        private double TargetedAspectRatio { get { return 1.0; } }

        /// <summary>
        /// Depending on which side(s) is active, change the width of the graphs.
        /// </summary>
        private void graphPanel_Layout(Object sender, LayoutEventArgs e)
        {
            // Sender is the graph panel, because Decorate hooks this handler to GraphPanel.Layout.
            Control senderAsControl = (Control)sender;

            int desiredExtraWidth = 0;

            m_leftGraph.Height = senderAsControl.Height;
            m_rightGraph.Height = senderAsControl.Height;

            // With the extra width at 0, both graphs get NormalGraphWidth; in an 800-wide panel
            // each is 379 wide, and the left graph starts at 421.
            m_rightGraph.Width = desiredExtraWidth + NormalGraphWidth;
            m_leftGraph.Width = -desiredExtraWidth + NormalGraphWidth;
            m_leftGraph.Left = senderAsControl.Width - m_leftGraph.Width;


            // The right button sits near the right graph's right edge and the left button near the
            // left graph's left edge, so both overlap the central strip.
            m_rightSelectButton.Left = m_rightGraph.Right - (m_rightSelectButton.Width / 2) - 20;
            m_leftSelectButton.Left = m_leftGraph.Left - (m_leftSelectButton.Width / 2) + 18;
            // The binaural button is centered across the whole panel, for example (800 - 15) / 2 =
            // 392 for a 15-wide button.
            m_binauralSelectButton.Left = desiredExtraWidth + (GraphPanel.Width - m_binauralSelectButton.Width) / 2;

            senderAsControl.Invalidate();
        }

        protected virtual void State_SideChanged(Object sender, EventArgs e)
        {
            // Fires on every fitting-side change while decorated and reapplies all side rules.
            this.EnforceSideRules(State);
        }
        #endregion
        #endregion
        #region Private Properties
        /// <summary>
        /// Gets the tool tip for the FittingView child controls.
        /// </summary>
        private PFSToolTip ToolTip
        {
            get
            {
                //angling for lazy instantiation, but can't use _ParentControl in initializers
                if (m_toolTip != null)
                {
                    return m_toolTip;
                }

                m_toolTip = PFSToolTip.CreateToolTip(_ParentControl);

                return m_toolTip;
            }
        }

        /// <summary>
        /// Do right main graph construction.
        /// </summary>
        private void DoRightGraphConstruction()
        {
            // The graph is created and styled only on the first call; later calls reuse it and
            // only rerun initialization.
            if (m_rightGraph == null)
            {
                // Make a Inspire GraphView
                this.m_rightGraph = new MainGraphControl(15,4, 4, 19, 4);
                this.m_rightGraph.Name = "rightGraph";
                this.m_rightGraph.Left = 0;
                this.m_rightGraph.Top = 0;
                this.m_rightGraph.Width = InitialGraphWidth;
                this.m_rightGraph.BackColor = Color.White;
                // The margins are partly based on the width of the right selection button image,
                // so the graph layout follows the theme's button size.
                this.m_rightGraph.GraphLegendMargins = new Margins(5, 0, 12 + ThemeManager.Instance.GetButtonThemeImage(ButtonTheme.GraphSelectionRight, ButtonImageType.Normal).Width + 10, 5);
                this.m_rightGraph.GridLineLabelMargins = new Margins(3, 0, 0, 3);
                ((InteractiveCurves)this.m_rightGraph.Curves).MultiSelect = false;
                this.m_rightGraph.Paint += new PaintEventHandler(graph_Paint);
            }

            //May need to create a new graph to prevent slow behavior.
            InitializeGraph(Side.Right, m_rightGraph);
            // Creates the right memory decorator on first use and builds its buttons on the graph
            // made above.
            RightMemoryButtonDecorator.DoConstruction();
        }

        /// <summary>
        /// Do left main graph construction.
        /// </summary>
        private void DoLeftGraphConstruction()
        {
            if (m_leftGraph == null)
            {
                // The left graph is placed against the right edge of the parent, mirroring the
                // right graph at Left 0.
                this.m_leftGraph = new MainGraphControl(15,4, 19, 4, 4);
                this.m_leftGraph.Name = "leftGraph";
                this.m_leftGraph.Left = GraphPanel.Width - InitialGraphWidth;
                this.m_leftGraph.Top = 0;
                this.m_leftGraph.Width = InitialGraphWidth;
                this.m_leftGraph.BackColor = Color.White;
                // Margins also use the right selection button image width from the theme.
                this.m_leftGraph.GraphLegendMargins = new Margins(22, 0, ThemeManager.Instance.GetButtonThemeImage(ButtonTheme.GraphSelectionRight, ButtonImageType.Normal).Width + 5, 5);
                this.m_leftGraph.GridLineLabelMargins = new Margins(3, 0, 0, 3);
                ((InteractiveCurves)this.m_leftGraph.Curves).MultiSelect = false;
                this.m_leftGraph.Paint += new PaintEventHandler(graph_Paint);
            }

            //May need to create a new graph to prevent slow behaviour.
            InitializeGraph(Zenrovio.Hia.Audiology.Side.Left, m_leftGraph);
            // Creates the left memory decorator on first use and builds its buttons on the left
            // graph.
            LeftMemoryButtonDecorator.DoConstruction();
        }

        /// <summary>
        /// Set the tool tip on the child control.
        /// </summary>
        /// <param name="control"></param>
        /// <param name="caption"></param>
        private void SetToolTip(Control control, String caption)
        {
            // Reads ToolTip, which creates the tooltip on first use.
            this.ToolTip.SetToolTip(control, caption);
        }
        #endregion

        #region Private Properties
        /// <summary>
        /// Gets the graph panel.
        /// </summary>
        private Control GraphPanel
        {
            get
            {
                // The parent control given to Initialize serves as the panel holding the graphs
                // and buttons.
                return _ParentControl;
            }
        }

        /// <summary>
        /// Gets the initial graph width.
        /// </summary>
        private int InitialGraphWidth
        {
            get
            {
                // Each graph's starting width is half the parent width minus 21 pixels.
                return _ParentControl.Width / 2 - 21;
            }
        }
        #endregion
        #region Private Properties
        /// <summary>
        /// Property to encapsulate highlighted color for rectangles around side select.
        /// </summary>
        private Color SelectedBackgroundColor
        {
            get
            {
                // Taken from the shared InspireView colors rather than from this instance's theme
                // lookups.
                return InspireView.SelectedBackgroundColor;
            }
        }

        /// <summary>
        /// Property to encapsulate highlighted color for rectangles around unselect.
        /// </summary>
        private Color UnselectedBackgroundColor
        {
            get
            {
                return InspireView.UnselectedBackgroundColor;
            }
        }
        #endregion

        #region IDisposable members
        public override void Dispose()
        {
            // The flag makes repeated Dispose calls do nothing.
            if (_IsDisposed)
                return;

            _IsDisposed = true;

            // clean up centralized stuff
            m_betweenGraphsDecorator.Dispose();
            m_leftMemoryButtonDecorator.Dispose();
            m_rightMemoryButtonDecorator.Dispose();
            m_memoryEnvironmentBalloonMediator.Dispose();
            _AcousticOptionsDecorator.Dispose();
            m_toolTip.Dispose();
            if (m_graphPanelHost != null)
            {
                m_graphPanelHost.Dispose();
            }
            base.Dispose();
        }
        #endregion

        #region Decorator Members

        /// <summary>
        /// Calls all the ResyncDecorator methods
        /// </summary>
        public override void ResyncDecorators()
        {
            //No need to do anything if Left and Right not visible.
            if (this.State.ShowingMonauralOnlyScreen) return;

            // Both side graph decorators are first fully undecorated, then rebuilt, so none are
            // left over from an earlier state.
            this.LeftGraphDecorator.UnDecorate(true);
            this.RightGraphDecorator.UnDecorate(true);


            // The speech mapping wizard keeps the side graph decorators off; every other mode
            // decorates the applicable ones again.
            if (MainGraphDecorationMode != Zenrovio.Inspire.Main.MainGraphDecorationMode.SpeechMappingWizardGraphs)
            {
                this.RightGraphDecorator.DecorateApplicableDecorators();
                this.LeftGraphDecorator.DecorateApplicableDecorators();
            }
            // Real-time decorators are only reapplied while this instance is not disposed.
            if (!this._IsDisposed)
            {
                this.DecorateApplicableRealTimeDecorators();
            }
        }
        #endregion Decorator Members
        #endregion
    }
}
