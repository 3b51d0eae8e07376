/*
 * Builds and runs a shared WinForms data-logging screen for a right and a left hearing instrument.
 * The screen is a two-by-two grid: statistics panels on top, each with a column of memory tabs and
 * a side wheel button, and recommendation panels below with the Apply and Reset buttons and the
 * date labels. The panels and buttons are static, so InitializeDirector builds them only once. The
 * data log changed handlers reset them, and the next Show rebuilds them. Show and Hide come in
 * pairs: they adjust the incompatible window count and attach or detach the instrument handlers.
 * Memory tab clicks change the memory and mode in State, and State's events then update the button
 * images.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;
using Zenrovio.DataTracking;
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.TargetGeneration;
using Zenrovio.Inspire.CounselingTools;
using Zenrovio.Inspire.Framework.AudioFilesManagementLogicCore;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.Remoting;
using Zenrovio.Inspire.GlobalViews.WPF;
using Zenrovio.Inspire.Main;
using Zenrovio.Inspire.Main.Directors;
using Zenrovio.Shared.Controls.Widgets;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Inspire.Main.Dialogs;
using GraphicButton = Zenrovio.Shared.Controls.Widgets.GraphicButton;

namespace Zenrovio.Inspire.Main.DataLogging
{
    /// <summary>
    /// Derived classes must supply RecommendationsChanged_Right and RecommendationsChanged_Left,
    /// which Show attaches to each logged instrument. They can also override the environment
    /// handlers, EnforceSideRules, UpdateControls, MemoryTypeForContext and the paint handlers.
    /// Many panels and buttons here are static, so every instance of every derived class works on
    /// the same controls. The data logs, date labels, wheel buttons and flags belong to each
    /// instance.
    /// </summary>
    public abstract class DataLoggingFormDirectorBase : FittingDirector
    {
        #region Constants
        /// <summary>
        /// This is used for more than the right statistics panel. Both CorneredPanel constructors
        /// get it as their first argument. Both statistics borders and the right recommendations
        /// border use it as an inset, and both date labels take it as their Left. Changing it moves
        /// all of these together.
        /// </summary>
        public const int RightStatisticsLeftMargin = 15;
        public const int RightRecommendationsLeftMargin = 15;
        /// <summary>
        /// This serves as the lower bound of StatisticsPanelInsideMargin and as the offset that
        /// lines up the right wheel button. It is also part of the width limit the watermark text
        /// must fit in, and the gap left under the selector line in both recommendation borders.
        /// </summary>
        public const int SideButtonInsideHalfWidth = 20;
        /// <summary>
        /// Besides the gap under each memory tab column, this is the distance from the Apply button
        /// to the right edge and from the Reset button to the left edge of the recommendation
        /// panels.
        /// </summary>
        public const int MemoryMarginFromBottom = 10;
        public const int MemoryButtonPanelYMargin = 5;
        /// <summary>
        /// This is subtracted from the running height after the All tab, so the first memory button
        /// sits 2 px below the tab. MemoryButtonGap is 0, so the memory buttons below it touch one
        /// another.
        /// </summary>
        public const int AllMemoryButtonGap = 2;
        public const int MemoryButtonGap = 0;
        private const int AllMemoryTabYSpace = 31;
        /// <summary>
        /// The memory column reserves this much height for each memory, on top of a fixed 33 px.
        /// DecorateRecommendationsPanel also uses it as the X position of both recommendation
        /// headings.
        /// </summary>
        private const int StandardMemoryTabYSpace = 30;
        /// <summary>
        /// This is the width of the memory column. The column's Left is the statistics panel width
        /// minus this width and 3, so a 300 px panel puts the column at 279.
        /// </summary>
        private const int StandardMemoryTabXSpace = 18;
        #endregion

        #region Instance Data

        /// <summary>
        /// Shared by every instance. The panels and buttons below are static, so they are built
        /// once and reused until ResetStaticControlsForDataLogging clears this flag.
        /// </summary>
        private static bool _StaticControlsInitialized = false;

        /// <summary>
        /// DesignLayout creates these and replaces them on each rebuild. m_layout is the root that
        /// ShowCompletely adds to the view and HideCompletely removes, and the data log changed
        /// handlers remove and re-add it.
        /// </summary>
        protected static CorneredPanel m_rightStatisticsPanel = null;
        protected static CorneredPanel m_leftStatisticsPanel = null;
        protected static DoubleBufferedTableLayoutPanel m_layout = null;
        /// <summary>
        /// This class never creates these layouts. It disposes them in Dispose, and
        /// RefreshDirectedControlsTable adds them to or removes them from DirectedControls
        /// depending on whether that side has a data log.
        /// </summary>
        protected UserControlDataLogBase m_rightStatisticsLayout = null;
        protected UserControlDataLogBase m_leftStatisticsLayout = null;

        /// <summary>
        /// These fields belong to each instance, so every new director measures the themed memory
        /// button once, the first time decoration or painting asks for the margin.
        /// </summary>
        private int _statisticsPanelInsideMargin = 0;
        private bool _statisticsPanelInsideMarginInitialized = false;       
        /// <summary>
        /// Computed once, then cached. It is the themed memory button width plus 2, with
        /// SideButtonInsideHalfWidth as the lower bound. For example, a 25 px button gives 27, and
        /// a 12 px button gives 20 + 2 = 22.
        /// </summary>
        private int StatisticsPanelInsideMargin
        {
            get
            {
                int OnePixelTop = 2;
                if (!this._statisticsPanelInsideMarginInitialized)
                {
                    // A throwaway button, used only to read the width the theme gives it.
                    GraphicButton tempButton = new GraphicButton();
                    ThemeManager.Instance.ApplyTheme(tempButton, ButtonTheme.MemoryStandard);
                    if (tempButton.Width > DataLoggingFormDirectorBase.SideButtonInsideHalfWidth)
                    {
                        this._statisticsPanelInsideMargin = tempButton.Width + OnePixelTop;
                    }
                    else
                    {
                        this._statisticsPanelInsideMargin = DataLoggingFormDirectorBase.SideButtonInsideHalfWidth + OnePixelTop;
                    }
                    this._statisticsPanelInsideMarginInitialized = true;
                }
                return this._statisticsPanelInsideMargin;
            }
        }
        /// <summary>
        /// This is used only as the inner inset passed when drawing the left recommendations
        /// border.
        /// </summary>
        private int RecommendationsPanelInsideMargin = 23;
        private int StatisticsPanelTopMargin = 6;
        /// <summary>
        /// This evaluates to 4. Besides the top of the border, it places the date labels at 4 + 5 =
        /// 9 px and the headings at 4 + 25 = 29 px, and the selector lines start 40 px below it.
        /// </summary>
        protected int RecommendationsPanelTopMargin = 1 +3;
        /// <summary>
        /// The recommendation borders, fills and cover strips stop this far above the panel bottom.
        /// The selector lines end a further 20 px higher.
        /// </summary>
        private int RecommendationsPanelBottomMargin = 26;

        public Color ChartFillColor = Color.FromArgb(250, 143, 90);
        public Color PieChartBorderColor = Color.FromArgb(153, 153, 153);
        /// <summary>
        /// This is the pen colour for the 1 px outline of the memory tab column, drawn only while
        /// the All tab is visible.
        /// </summary>
        public Color StandardBorderColor = Color.LightGray;
        /// <summary>
        /// This is the column fill in Individual mode, and MemoryTabRegionAllColor replaces it in
        /// All mode. When the All tab is hidden, the fill becomes Transparent and the memory border
        /// paint handlers draw nothing.
        /// </summary>
        public Color MemoryTabRegionIndividualColor = Color.FromArgb(204, 204, 204);
        public Color MemoryTabRegionAllColor = Color.FromArgb(248, 143, 90);
        protected Hashtable nonDirectedControls = new Hashtable();

        /// <summary>
        /// These are static like the colours below, so the colour last written by any instance is
        /// the one the shared paint handlers read on the next repaint.
        /// </summary>
        protected static DoubleBufferedPanel m_rightMemoryButtonPanel = null;
        protected static DoubleBufferedPanel m_leftMemoryButtonPanel = null;
        protected static Color m_rightMemoryButtonPanelColor = Color.Transparent;
        protected static Color m_leftMemoryButtonPanelColor = Color.Transparent;
        protected static DoubleBufferedPanel m_rightRecommendationPanel = null;
        /// <summary>
        /// The list panels belong to each instance and are not created here.
        /// PopulateRecommendationsList(side, screen) fills whichever panel the subclass has
        /// assigned to these fields.
        /// </summary>
        protected DoubleBufferedPanel m_rightRecommendationListPanel;
        protected static DoubleBufferedPanel m_leftRecommendationPanel = null;
        protected DoubleBufferedPanel m_leftRecommendationListPanel;
        /// <summary>
        /// One Apply button is shared by every instance. DecorateRecommendationsPanel creates it,
        /// PopulateRecommendationsList sets Enabled, and
        /// AddApplyRecommendationsButtonClickEventHandler attaches the subclass's click handler.
        /// </summary>
        protected static RoundButton m_applyRecommendationsButton = null;
        /// <summary>
        /// Only the instance that runs decoration sets these. Decoration runs once per static
        /// build, so another instance keeps these null, and UpdateResetDataLogLabelForSide then
        /// does nothing for that instance.
        /// </summary>
        private Label m_rightStartDateLabel;
        private Label m_leftStartDateLabel;
        /// <summary>
        /// These are created disabled during statistics decoration and show their pressed image, so
        /// they mark the side without reacting to clicks.
        /// </summary>
        public GraphicToggleButton m_rightSelectButton = null;
        public GraphicToggleButton m_leftSelectButton = null;
        /// <summary>
        /// These are null when that side had no data log or only one memory at the last build.
        /// UpdateMemoriesTab checks for null before using them.
        /// </summary>
        protected static GraphicButton m_rightAllMemoryTab = null;
        protected static GraphicButton m_leftAllMemoryTab = null;
        /// <summary>
        /// The constructor sets this per instance. UpdateMemoriesTab reads it on each Show to show
        /// or hide the All tabs and to choose the column fill.
        /// </summary>
        private bool m_ShowAllMemoryTab = false;

        /// <summary>
        /// This is static and set at the end of every Show. It keeps the first Show from forcing
        /// Individual mode, and State_MemoryChanged ignores events until it is set.
        /// </summary>
        private static bool _wasShownAtLeastOnce = false;
        private const string AllMemoryTabTag = "AllMemoryTab";
        /// <summary>
        /// These are static arrays for each side, with one slot per memory and the All tab in the
        /// last slot. They stay null for a side that has no memory column.
        /// </summary>
        private static Control[] m_rightMemoryButtons = null;
        private static Control[] m_leftMemoryButtons = null;
        /// <summary>
        /// A null field means that side has no data log, and most methods here skip that side
        /// entirely. The constructor and the data log changed handlers refresh these fields.
        /// </summary>
        protected IDataLogV1 m_rightDataLog = null;
        protected IDataLogV1 m_leftDataLog = null;
        /// <summary>
        /// ShowCompletely writes this before forcing the side to Binaural, and HideCompletely
        /// passes it back to State.
        /// </summary>
        private Zenrovio.Hia.Audiology.Side sideToRestore;
        /// <summary>
        /// This raises one owner changed event per side. Those handlers reattach the hover handler
        /// to the button that lost its balloon, so that button can open a balloon again.
        /// </summary>
        private MemoryEnvironmentBalloonMediator m_memoryEnvironmentBalloonMediator;

        /// <summary>
        /// Both flags start true. Only SetReInitialize and GetReInitialize read or write them, and
        /// the subclass decides what a set flag means.
        /// </summary>
        private bool m_reInitializeLeft = true;
        private bool m_reInitializeRight = true;

        #endregion Instance Data

        #region Instance Constructors

        public DataLoggingFormDirectorBase(InspireFittingController controller, bool showAllMemoryTab)
            : base(controller)
        {
            // Set before any control is built, so code that checks this flag sees data logging as
            // active during construction. Hide clears it.
            FittingDirector.IsInDataLogging = true;
            Logger.LogDebugEntry("DataLoggingFormDirectorBase - Begin");

            // The data log changed handlers tear down and rebuild the view whenever an
            // instrument's log object is replaced.
            SubscribeToDataLogChanged();
            // Only removes handlers. Instrument change handlers are attached in Show and removed
            // in Hide instead.
            State.FittingDataManager.LeftInstrumentChanged -= new EventHandler(this.InstrumentChanged);
            State.FittingDataManager.RightInstrumentChanged -= new EventHandler(this.InstrumentChanged);

            // These handlers keep the memory button images and column colours in step with the
            // fitting state. Dispose removes both.
            State.MemoryChanged += new FittingModel.MemoryChangedEventHandler(State_MemoryChanged);
            State.MemoryModeChanged += new FittingModel.MemoryModeChangedEventHandler(State_MemoryModeChanged);

            m_ShowAllMemoryTab = showAllMemoryTab;

            // Casting a null log gives null, which marks the side as having no log. A log that is
            // not an IDataLogV1 throws InvalidCastException here and stops construction.
            m_rightDataLog = (IDataLogV1)RightDataLogSideManager.DataLog;
            m_leftDataLog = (IDataLogV1)LeftDataLogSideManager.DataLog;

            // These handlers keep the date label in step with a reset. Dispose removes them
            // through the same side manager properties.
            this.RightDataLogSideManager.DataLogCleared += this.OnDataLogClearedThisSessionChanged_Right;
            this.LeftDataLogSideManager.DataLogCleared += this.OnDataLogClearedThisSessionChanged_Left;
            m_memoryEnvironmentBalloonMediator = new MemoryEnvironmentBalloonMediator(controller.EnvironmentChangeObserver);
            m_memoryEnvironmentBalloonMediator.RightBalloonOwnerChanged += new ListBoxBalloonMediator.BalloonOwnerChangedEventHandler(MemoryEnvironmentBalloonMediator_RightBalloonOwnerChanged);
            m_memoryEnvironmentBalloonMediator.LeftBalloonOwnerChanged += new ListBoxBalloonMediator.BalloonOwnerChangedEventHandler(MemoryEnvironmentBalloonMediator_LeftBalloonOwnerChanged);

            Logger.LogDebugEntry("DataLoggingFormDirectorBase - End Control Create");

            // Runs last, so an override sees both data logs and all subscriptions in place.
            EnforceSideRules();
        }

        /// <summary>
        /// The manager is looked up on every access rather than stored, so after an instrument
        /// change these properties return the manager of the new instrument.
        /// </summary>
        protected DataLogSideManager RightDataLogSideManager
        {
            get
            {
                return State.FittingDataManager.GetInstrument(Side.Right).DataLogSideManager;
            }
        }
        protected DataLogSideManager LeftDataLogSideManager
        {
            get
            {
                return State.FittingDataManager.GetInstrument(Side.Left).DataLogSideManager;
            }
        }

        /// <summary>
        /// Returns the data log side manager for the specified side.
        /// </summary>
        /// <param name="side">The side whose data log side manager is desired.</param>
        /// <returns>The data log side manager for the specified side.</returns>
        protected DataLogSideManager GetDataLogSideManager(Zenrovio.Hia.Audiology.Side side)
        {
            return State.FittingDataManager.GetInstrument(side).DataLogSideManager;
        }

        /// <summary>
        /// The side manager raises this when its log is cleared, so the date label switches to the
        /// reset text without a rebuild.
        /// </summary>
        private void OnDataLogClearedThisSessionChanged_Right(object sender, EventArgs e)
        {
            UpdateResetDataLogLabelForSide(Side.Right);
        }
        private void OnDataLogClearedThisSessionChanged_Left(object sender, EventArgs e)
        {
            UpdateResetDataLogLabelForSide(Side.Left);
        }

        /// <summary>
        /// Update the reset label text for the specified side.
        /// </summary>
        /// <param name="side">The side whose label is to be updated.</param>
        private void UpdateResetDataLogLabelForSide(Zenrovio.Hia.Audiology.Side side)
        {
            // The flag is read once, before the switch. A side other than Right or Left matches no
            // case and changes nothing.
            bool clearedThisSession = this.GetDataLogSideManager(side).DataLogClearedThisSession;
            switch (side)
            {
                case Side.Right:
                    if (this.m_rightStartDateLabel != null)
                    {
                        // After a reset in this session, the label shows the reset text instead of
                        // a date range, which the log can no longer supply.
                        if(clearedThisSession)
                        {
                            this.m_rightStartDateLabel.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Common_String17) + " " + UITranslator.GetString(InspireStringEnums.InspireStringKeys.Common_String_DataLoggingReset);
                        }
                        else
                        {
                            // The start date is converted to local time and written in the current
                            // culture's short date format.
                            string startDate = m_rightDataLog.StartDate.ToLocalTime().ToShortDateString();
                            // A MinValue end date means the log has no end, so a translated string
                            // replaces the date.
                            String endDate = (m_rightDataLog.EndDate == DateTime.MinValue) ? UITranslator.GetString(InspireStringEnums.InspireStringKeys.Common_String18) : m_rightDataLog.EndDate.ToLocalTime().ToShortDateString();
                            // The label reads the prefix string, a space, the start date, " - "
                            // and then either the end date or the string used when there is no
                            // end.
                            this.m_rightStartDateLabel.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Common_String17) + " " + startDate + " - " + endDate;
                        }
                    }                    
                    break;
                case Side.Left:
                    if (this.m_leftStartDateLabel != null)
                    {
                        if (clearedThisSession)
                        {
                            this.m_leftStartDateLabel.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Common_String17) + " " + UITranslator.GetString(InspireStringEnums.InspireStringKeys.Common_String_DataLoggingReset);
                        }
                        else
                        {
                            // This mirrors the right branch and uses the left data log.
                            string startDate = m_leftDataLog.StartDate.ToLocalTime().ToShortDateString();
                            String endDate = (m_leftDataLog.EndDate == DateTime.MinValue) ? UITranslator.GetString(InspireStringEnums.InspireStringKeys.Common_String18) : m_leftDataLog.EndDate.ToLocalTime().ToShortDateString();
                            this.m_leftStartDateLabel.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Common_String17) + " " + startDate + " - " + endDate;
                        }
                        break;
                    }
                    break;
            }
        }

        #endregion Instance Constructors

        #region Base Class Overrides

        protected override void InitializeDirector()
        {
            base.InitializeDirector();
            // The static layout is built only once for all instances. Creating it again would
            // discard panels that may still be hosted in the view.
            if (!_StaticControlsInitialized)
            {
                // DesignLayout must run first, because it creates the static panels that the
                // decorate methods then fill.
                DesignLayout();

                // Statistics decoration creates the memory columns, button arrays, All tabs and
                // wheel buttons. Recommendations decoration creates the shared Apply button, which
                // PopulateRecommendationsList later enables or disables.
                this.DecorateStatiscticsPanel(m_rightStatisticsPanel, Side.Right);
                this.DecorateStatiscticsPanel(m_leftStatisticsPanel, Side.Left);

                this.DecorateRecommendationsPanel(m_rightRecommendationPanel, Side.Right);
                this.DecorateRecommendationsPanel(m_leftRecommendationPanel, Side.Left);

                // Runs after both statistics panels are decorated, because the memory button
                // arrays are filled there.
                this.EnableMemoryButtonMouseHoverEvents(true, true);

                _StaticControlsInitialized = true;
            }
        }

        /// <summary>
        /// This overload keeps _wasShownAtLeastOnce, so a rebuild after a data log change does not
        /// skip the switch to Individual mode on the next Show.
        /// </summary>
        public static void ResetStaticControlsForDataLogging()
        {
            ResetStaticControlsForDataLogging(false);
        }

        /// <summary>
        /// Reset the static data associated with any cached data log
        /// views when the data logs have changed to reflect the new
        /// data.
        /// </summary>
        /// <param name="newSession">True if the session has been flagged as new,
        /// false otherwise.</param>
        public static void ResetStaticControlsForDataLogging(bool newSession)
        {
            // The next InitializeDirector rebuilds the shared layout.
            _StaticControlsInitialized = false;
            if (newSession)
            {
                // On a new session the next Show counts as a first Show again, so it keeps the
                // current memory mode.
                _wasShownAtLeastOnce = false;
            }
        }

        /// <summary>
        /// Shows this dataLog control
        /// </summary>
        public override void Show()
        {
            // Each Show must be paired with a Hide, because Hide decrements this same counter.
            CustomWindowModalStateManager.Instance.IncrementIncompatibleWindowCount();

            // The flag is set again because Hide clears it, and a director can be shown, hidden
            // and shown again.
            FittingDirector.IsInDataLogging = true;
            // Initialized is false after construction and after a data log changed handler clears
            // _Initialized, so this is where the layout gets rebuilt.
            if (!this.Initialized)
            {
                this.InitializeDirector();
            }

            // only switch the memory mode if this dataLog view is showing for the second time or greater
            if (_wasShownAtLeastOnce)
            {
                // From the second Show onward, the memory mode is forced to Individual before the
                // base Show runs.
                State.CurrentMemoryMode = MemoryMode.Individual;
            }

            base.Show();
            // m_layout is null only until InitializeDirector has built it.
            if (m_layout != null)
            {
                if (!m_layout.Visible)
                {
                    m_layout.Visible = true;
                }

                // Updates the tab colours on every Show, because m_ShowAllMemoryTab belongs to the
                // instance while the panels are shared.
                UpdateMemoriesTab();
            }
            // The handlers are attached after base.Show and removed in Hide, so instrument events
            // reach this director only while it is showing.
            this.AddInstrumentChangeEventHandlers();
            // This is set last, so any memory change events raised during the very first Show are
            // ignored by State_MemoryChanged.
            _wasShownAtLeastOnce = true;
        }

        public override void ShowCompletely()
        {
            // Saved so that HideCompletely can restore the side. The side is then forced to
            // Binaural whenever both instruments are present.
            this.sideToRestore = State.CurrentSide;

            // With only one instrument present, the current side stays as it was.
            if (State.RightContext.Instrument != null && State.LeftContext.Instrument != null)
            {
                State.CurrentSide = Zenrovio.Hia.Audiology.Side.Binaural;
            }

            // Show does the build, the window count and the handler wiring. ShowCompletely must be
            // paired with HideCompletely, which removes the layout again and restores the saved
            // side.
            this.Show();

            // Runs after Show, so the layout is already initialized and visible when it is added
            // to the view.
            this.InspireView.AddContent(m_layout, true, 0);
        }

        private void UpdateMemoriesTab()
        {
            // The tabs exist only for a side with a data log and more than one memory. Otherwise
            // they stay null and that side is skipped.
            if (m_rightAllMemoryTab != null)
            {
                // For example, when the tab is shown and the right context is in All mode, the
                // column is filled with MemoryTabRegionAllColor. In Individual mode it is filled
                // with the 204, 204, 204 grey.
                m_rightAllMemoryTab.Visible = m_ShowAllMemoryTab;
                if (m_ShowAllMemoryTab)
                {
                    if (State.RightContext.CurrentMemoryMode == MemoryMode.All)
                    {
                        m_rightMemoryButtonPanelColor = MemoryTabRegionAllColor;
                    }
                    else
                    {
                        m_rightMemoryButtonPanelColor = MemoryTabRegionIndividualColor;
                    }
                }
                else
                {
                    m_rightMemoryButtonPanelColor = Color.Transparent;
                }
                // Refresh repaints at once with the new colour, which RightMemoryBorder_Paint
                // reads.
                m_rightMemoryButtonPanel.Refresh();
            }
            if (m_leftAllMemoryTab != null)
            {
                // The left column follows the same rules, using the left context's memory mode.
                m_leftAllMemoryTab.Visible = m_ShowAllMemoryTab;
                if (m_ShowAllMemoryTab)
                {
                    if (State.LeftContext.CurrentMemoryMode == MemoryMode.All)
                    {
                        m_leftMemoryButtonPanelColor = MemoryTabRegionAllColor;
                    }
                    else
                    {
                        m_leftMemoryButtonPanelColor = MemoryTabRegionIndividualColor;
                    }
                }
                else
                {
                    m_leftMemoryButtonPanelColor = Color.Transparent;
                }
                m_leftMemoryButtonPanel.Refresh();
            }
        }

        /// <summary>
        /// Hides this dataLog control
        /// </summary>
        public override void Hide()
        {
            // This is decremented first, to match the increment at the start of Show.
            CustomWindowModalStateManager.Instance.DecrementIncompatibleWindowCount();

            FittingDirector.IsInDataLogging = false;
            base.Hide();

            // Which handlers are removed depends on the current data log fields and on the
            // instruments in the contexts at this moment.
            this.RemoveInstrumentChangeEventHandlers();
        }

        public override void HideCompletely()
        {
            // Hide runs first. It clears IsInDataLogging and removes the instrument handlers
            // before the layout is taken down and the side is restored.
            this.Hide();

            if (m_layout != null)
            {
                // The shared layout is hidden and then removed from the view. The next Show makes
                // it visible again.
                m_layout.Visible = false;
            }
            this.InspireView.RemoveContent(m_layout);

            // Restores the saved side. It uses the right memory index whenever a right instrument
            // exists, and the left index otherwise.
            State.SetCurrentMemoryWithMediation(this.sideToRestore, (State.RightContext.Instrument != null) ? State.RightContext.CurrentMemoryIndex : State.LeftContext.CurrentMemoryIndex);
        }

        /// <summary>
        /// Disposes of logview director
        /// </summary>
        public override void Dispose()
        {
            // Removing a newly created delegate works because delegate equality compares target
            // and method.
            State.MemoryChanged -= new FittingModel.MemoryChangedEventHandler(State_MemoryChanged);
            // Both state handlers were attached in the constructor and are removed as a pair here.
            State.MemoryModeChanged -= new FittingModel.MemoryModeChangedEventHandler(State_MemoryModeChanged);

            this.RightDataLogSideManager.DataLogCleared -= this.OnDataLogClearedThisSessionChanged_Right;
            this.LeftDataLogSideManager.DataLogCleared -= this.OnDataLogClearedThisSessionChanged_Left;

            // Only the per-instance statistics layouts are disposed. The static panels and buttons
            // are left for other instances and for the next rebuild.
            if (m_rightStatisticsLayout != null)
            {
                m_rightStatisticsLayout.Dispose();
            }
            if (m_leftStatisticsLayout != null)
            {
                m_leftStatisticsLayout.Dispose();
            }
            base.Dispose();
        }

        public override FittingDirectorType FittingDirectorType
        {
            get { return FittingDirectorType.DataLoggingNonWpf; }
        }

        #endregion Base Class Overrides

        #region Public Methods

        /// <summary>
        /// Binaural sets both flags. Any other side value throws.
        /// </summary>
        protected void SetReInitialize(Zenrovio.Hia.Audiology.Side side, bool flag)
        {
            // For example, SetReInitialize(Side.Binaural, false) clears both flags.
            // GetReInitialize must then be asked once per side to read them back.
            switch (side)
            {
                case Side.Left:
                    m_reInitializeLeft = flag;
                    break;
                case Side.Right:
                    m_reInitializeRight = flag;
                    break;
                case Side.Binaural:
                    m_reInitializeLeft = flag;
                    m_reInitializeRight = flag;
                    break;
                default:
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "{0} side is not supported!", side));
            }
        }
        /// <summary>
        /// Only Left or Right are accepted here. Binaural throws, unlike SetReInitialize.
        /// </summary>
        protected bool GetReInitialize(Zenrovio.Hia.Audiology.Side side)
        {
            switch (side)
            {
                case Side.Left:
                    return m_reInitializeLeft;
                case Side.Right:
                    return m_reInitializeRight;
                default:
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "{0} side is not supported!", side));
            }
        }
        #endregion

        #region Logic

        /// <summary>
        /// Show attaches these to each logged instrument's AdjustmentPositionChangeSequenceFinished
        /// event, and Hide removes them. Because the parameter is EventArgs, the method group
        /// converts to the event's generic handler type.
        /// </summary>
        protected abstract void RecommendationsChanged_Right(object sender, EventArgs e);

        protected abstract void RecommendationsChanged_Left(object sender, EventArgs e);

        /// <summary>
        /// The constructor calls this. The handlers attach to the managers that the side properties
        /// return at that moment.
        /// </summary>
        protected void SubscribeToDataLogChanged()
        {
            this.LeftDataLogSideManager.DataLogChanged += new EventHandler(this.LeftDataLogChanged);
            this.RightDataLogSideManager.DataLogChanged += new EventHandler(this.RightDataLogChanged);
        }

        /// <summary>
        /// Handle left instrument data log object changed event in order to refresh the data log controls.
        /// </summary>
        /// <param name="sender">Object that raised the event.</param>
        /// <param name="e">Event arguments.</param>
        protected virtual void LeftDataLogChanged(object sender, EventArgs e)
        {
            // The new log may be null if the instrument no longer has one, and the rest of the
            // view then treats the left side as absent.
            m_leftDataLog = (IDataLogV1)this.LeftDataLogSideManager.DataLog;
            // Clearing this flag makes Show call InitializeDirector again.
            this._Initialized = false;

            // Every directed control is hidden and detached from its parent, so that the next
            // InitializeDirector and the subclass can add fresh controls.
            foreach (Control ctrl in this.DirectedControls.Values)
            {                
                if (ctrl != null && !ctrl.IsDisposed)
                {
                    ctrl.Visible = false;
                    // The control is detached but not disposed. This assumes every live directed
                    // control still has a parent.
                    ctrl.Parent.Controls.Remove(ctrl);
                }               
            }
            // The table is emptied here. RefreshDirectedControlsTable and the subclass fill it
            // again during the next build.
            this.DirectedControls.Clear();
            // The root layout is removed from the view whether or not the director is showing.
            this.InspireView.RemoveContent(m_layout);
            // Without this reset, InitializeDirector would skip DesignLayout and reuse panels
            // built for the old log.
            ResetStaticControlsForDataLogging();

            // If the new log is null or the director is hidden, the view stays torn down until the
            // next Show rebuilds it.
            if (this.IsShowing && this.LeftDataLogSideManager.DataLog != null)
            {
                // Hide before Show keeps the incompatible window count balanced and also rebinds
                // the instrument handlers.
                this.Hide();
                // Show sees that Initialized is false and rebuilds the layout. The new root is
                // then added to the view, as ShowCompletely does.
                this.Show();
                this.InspireView.AddContent(m_layout, true, 0);
            }
        }

        /// <summary>
        /// Handle right instrument data log object changed event in order to refresh the data log controls.
        /// </summary>
        /// <param name="sender">Object that raised the event.</param>
        /// <param name="e">Event arguments.</param>
        protected virtual void RightDataLogChanged(object sender, EventArgs e)
        {
            // This repeats the steps of LeftDataLogChanged for the right side.
            m_rightDataLog = (IDataLogV1)this.RightDataLogSideManager.DataLog;
            this._Initialized = false;

            foreach (Control ctrl in this.DirectedControls.Values)
            {
                if (ctrl != null && !ctrl.IsDisposed)
                {
                    ctrl.Visible = false;
                    ctrl.Parent.Controls.Remove(ctrl);
                }
            }
            this.DirectedControls.Clear();
            this.InspireView.RemoveContent(m_layout);
            ResetStaticControlsForDataLogging();

            if (this.IsShowing && this.RightDataLogSideManager.DataLog != null)
            {
                this.Hide();
                this.Show();
                this.InspireView.AddContent(m_layout, true, 0);
            }
        }

        /// <summary>
        /// Handlers are attached only for sides that have a data log.
        /// RemoveInstrumentChangeEventHandlers uses the same test, so the two calls stay paired
        /// only while the data log fields do not change between them.
        /// </summary>
        private void AddInstrumentChangeEventHandlers()
        {
            if (m_rightDataLog != null)
            {
                // This assumes that a side with a data log also has an instrument in its context.
                State.RightContext.Instrument.AdjustmentPositionChangeSequenceFinished += new EventHandler<AdjustmentPositionChangeSequenceFinishedEventArgs>(RecommendationsChanged_Right);

                // There is one subscription per memory, so each memory's environment change
                // reaches the overridable handler together with that memory.
                foreach (IMemory memory in State.RightContext.Instrument.Memories)
                {
                    memory.MemoryEnvironmentChanged += new MemoryEnvironmentChangeEventHandler(EnvironmentChanged_Right);
                }
            }
            if (m_leftDataLog != null)
            {
                State.LeftContext.Instrument.AdjustmentPositionChangeSequenceFinished += new EventHandler<AdjustmentPositionChangeSequenceFinishedEventArgs>(RecommendationsChanged_Left);

                foreach (IMemory memory in State.LeftContext.Instrument.Memories)
                {
                    memory.MemoryEnvironmentChanged += new MemoryEnvironmentChangeEventHandler(EnvironmentChanged_Left);
                }
            }
        }

        public void RemoveInstrumentChangeEventHandlers()
        {
            if (m_rightDataLog != null)
            {
                // Removing with a method group drops the handler that the explicit delegate added,
                // because both refer to the same target and method.
                State.RightContext.Instrument.AdjustmentPositionChangeSequenceFinished -= RecommendationsChanged_Right;

                foreach (IMemory memory in State.RightContext.Instrument.Memories)
                {
                    memory.MemoryEnvironmentChanged -= EnvironmentChanged_Right;
                }
            }
            if (m_leftDataLog != null)
            {
                State.LeftContext.Instrument.AdjustmentPositionChangeSequenceFinished -= RecommendationsChanged_Left;

                foreach (IMemory memory in State.LeftContext.Instrument.Memories)
                {
                    memory.MemoryEnvironmentChanged -= EnvironmentChanged_Left;
                }
            }
        }

        /// <summary>
        /// When exactly one applicable recommendation is checked, no wrapping undo transaction is
        /// opened. With zero, or with two or more, the appliers on both sides are grouped into one
        /// undo step.
        /// </summary>
        protected void ApplyRecommendations(RecommendationCategory recommendationScreen)
        {
            // For example, one checked item on the right and a checked counseling item on the left
            // give a count of 1, because counseling items are not counted. No transaction is
            // opened.
            bool oneCheckedFlag;
            if (m_rightDataLog != null)
            {
                // The count covers both sides, so one checked item on each side gives 2 and opens
                // a transaction. The right context is used only to choose the memory flags.
                oneCheckedFlag = NumberOfCheckedRecommendations(AddMemoryToRecommendationCategory(recommendationScreen, State.RightContext)) == 1;
            }
            else
            {
                oneCheckedFlag = NumberOfCheckedRecommendations(AddMemoryToRecommendationCategory(recommendationScreen, State.LeftContext)) == 1;
            }

            if (!oneCheckedFlag)
            {
                // The transaction is labelled with the translated apply description and the
                // current side.
                GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.UndoDescription_ApplyRecommendations), State.CurrentSide);
            }

            try
            {
                IRecommendationsManager recommendationsManager;

                // The right side is applied before the left. Each side gets the screen category
                // combined with its own memory flags.
                if (m_rightDataLog != null)
                {
                    recommendationsManager = this.RightDataLogSideManager.RecommendationsManager;
                    recommendationsManager.ApplyRecommendations(AddMemoryToRecommendationCategory(recommendationScreen, State.RightContext));
                }
                if (m_leftDataLog != null)
                {
                    recommendationsManager = this.LeftDataLogSideManager.RecommendationsManager;
                    recommendationsManager.ApplyRecommendations(AddMemoryToRecommendationCategory(recommendationScreen, State.LeftContext));
                }

                // The tracking call runs only if both applies return without throwing.
                Zenrovio.DataTracking.TrackData.DataLogActionTaken("Apply Recommendations");
            }
            finally
            {
                if (!oneCheckedFlag)
                {
                    // This sits in the finally block, so a throwing apply still closes the
                    // transaction that was opened.
                    GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd();
                }
            }
        }

        /// <summary>
        /// Each side's reset is offered only if that side can clear its log. The dialog raises one
        /// event per confirmed side.
        /// </summary>
        private void resetDataLogButton_Click(object sender, EventArgs e)
        {
            // The values are read again at click time rather than reused from decoration, since a
            // side may have been cleared in the meantime.
            bool rightHasData = this.RightDataLogSideManager.CanClearDataLog;
            bool leftHasData = this.LeftDataLogSideManager.CanClearDataLog;

            Zenrovio.Inspire.Main.Dialogs.ConfirmationDialog dialog = new Zenrovio.Inspire.Main.Dialogs.ConfirmationDialog(
                rightHasData,
                leftHasData,
                UITranslator.GetString(InspireStringEnums.InspireStringKeys.DataLoggingForm_ClearDataLogConfirmationPromptText),
                UITranslator.GetString(InspireStringEnums.InspireStringKeys.DataLoggingForm_ClearDataLogSingleSideConfirmationPromptText),
                UITranslator.GetString(InspireStringEnums.InspireStringKeys.DataLoggingForm_ClearDataLogButtonText),
                UITranslator.GetString(InspireStringEnums.InspireStringKeys.DataLoggingForm_ClearDataLogSingleSideButtonText),
                UITranslator.GetString(InspireStringEnums.InspireStringKeys.Common_String51),
                UITranslator.GetString(InspireStringEnums.InspireStringKeys.Common_String52));

            dialog.PerformLeftOperation += this.clearDataLogDialog_PerformLeftOperation;
            dialog.PerformRightOperation += this.clearDataLogDialog_PerformRightOperation;                
            // The dialog is modal. Its operation events fire for the sides the user confirms, and
            // each handler clears that side's log.
            dialog.ShowDialog();
        }

        private void clearDataLogDialog_PerformRightOperation(object sender, EventArgs e)
        {
            Zenrovio.DataTracking.TrackData.DataLogActionTaken("Reset Right");
            // Clearing raises DataLogCleared, which rewrites the date label to the reset text.
            this.RightDataLogSideManager.ClearDataLog(true);
        }

        private void clearDataLogDialog_PerformLeftOperation(object sender, EventArgs e)
        {
            Zenrovio.DataTracking.TrackData.DataLogActionTaken("Reset Left");
            // This mirrors the right handler for the left side.
            this.LeftDataLogSideManager.ClearDataLog(true);
        }

        #endregion Logic

        #region Overridable Logic

        protected virtual void EnvironmentChanged_Right(IMemory memory, MemoryEnvironment newEnvironment, MemoryEnvironment oldEnvironment)
        {
        }

        protected virtual void EnvironmentChanged_Left(IMemory memory, MemoryEnvironment newEnvironment, MemoryEnvironment oldEnvironment)
        {
        }

        /// <summary>
        /// The base constructor calls this as its last step. An override runs before the derived
        /// constructor body, so any field that body assigns still holds its default value.
        /// </summary>
        protected virtual void EnforceSideRules()
        {
        }
        #endregion Overridable Logic

        #region Initialization

        /// <summary>
        /// Builds the shared two-by-two grid: statistics on the top row and recommendations on the
        /// bottom row. Right is in column 0 and left is in column 1, as the instruments appear when
        /// facing the wearer.
        /// </summary>
        private void DesignLayout()
        {
            // Each call creates new objects and overwrites the static fields, so panels from an
            // earlier build are no longer reached through these fields.
            m_layout = new DoubleBufferedTableLayoutPanel();
            DoubleBufferedTableLayoutPanel topLayout = new DoubleBufferedTableLayoutPanel();
            DoubleBufferedTableLayoutPanel bottomLayout = new DoubleBufferedTableLayoutPanel();
            m_rightStatisticsPanel = new CorneredPanel(DataLoggingFormDirectorBase.RightStatisticsLeftMargin, 4, 4, 4, 24);
            // Unlike the right panel, the left panel is given 24 in its third margin argument.
            m_leftStatisticsPanel = new CorneredPanel(DataLoggingFormDirectorBase.RightStatisticsLeftMargin, 4, 24, 4, 24);
            m_rightRecommendationPanel = new DoubleBufferedPanel();
            m_leftRecommendationPanel = new DoubleBufferedPanel();
            // Layout is suspended on all panels while children and styles are set. Each panel is
            // resumed at the end without an immediate layout, and a single PerformLayout on the
            // root then lays out the whole tree.
            m_layout.SuspendLayout();
            topLayout.SuspendLayout();
            bottomLayout.SuspendLayout();
            m_rightStatisticsPanel.SuspendLayout();
            m_leftStatisticsPanel.SuspendLayout();
            m_rightRecommendationPanel.SuspendLayout();
            m_leftRecommendationPanel.SuspendLayout();
            // 
            // m_layout
            // 
            m_layout.BackColor = Color.Transparent;
            // The root has one column and two 50% rows. The top row holds the statistics grid and
            // the bottom row the recommendations grid.
            m_layout.ColumnCount = 1;
            m_layout.ColumnStyles.Add(new ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            m_layout.Controls.Add(bottomLayout, 0, 1);
            m_layout.Controls.Add(topLayout, 0, 0);
            m_layout.Dock = DockStyle.Fill;
            m_layout.Location = new System.Drawing.Point(0, 0);
            m_layout.Margin = new Padding(0);
            // The root never shrinks below 400 by 300 px. The Location and Size values set here
            // are only starting values, since every panel is docked to fill its cell.
            m_layout.MinimumSize = new System.Drawing.Size(400, 300);
            m_layout.Name = "m_layout";
            m_layout.RowCount = 2;
            m_layout.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            m_layout.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            m_layout.TabIndex = 0;
            // 
            // bottomLayout
            // 
            bottomLayout.BackColor = Color.Transparent;
            // There are two 50% columns. Controls are added to explicit cells, so the order of the
            // Add calls does not decide where they land.
            bottomLayout.ColumnCount = 2;            
            bottomLayout.ColumnStyles.Add(new ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            bottomLayout.ColumnStyles.Add(new ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            bottomLayout.Controls.Add(m_leftRecommendationPanel, 1, 0);
            bottomLayout.Controls.Add(m_rightRecommendationPanel, 0, 0);
            bottomLayout.Dock = DockStyle.Fill;
            bottomLayout.Location = new System.Drawing.Point(0, 225);
            bottomLayout.Margin = new Padding(0);
            bottomLayout.Name = "bottomLayout";
            bottomLayout.RowCount = 1;
            bottomLayout.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            bottomLayout.Size = new System.Drawing.Size(600, 225);
            bottomLayout.TabIndex = 1;
            // 
            // topLayout
            // 
            topLayout.BackColor = Color.Transparent;
            topLayout.ColumnCount = 2;            
            topLayout.ColumnStyles.Add(new ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            topLayout.ColumnStyles.Add(new ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            topLayout.Controls.Add(m_leftStatisticsPanel, 1, 0);
            topLayout.Controls.Add(m_rightStatisticsPanel, 0, 0);
            topLayout.Dock = DockStyle.Fill;
            topLayout.Location = new System.Drawing.Point(0, 0);
            topLayout.Margin = new Padding(0);
            topLayout.Name = "topLayout";
            topLayout.RowCount = 1;
            topLayout.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            topLayout.Size = new System.Drawing.Size(600, 225);
            topLayout.TabIndex = 0;
            // 
            // m_rightStatisticsPanel
            //             
            m_rightStatisticsPanel.Dock = DockStyle.Fill;
            m_rightStatisticsPanel.Location = new System.Drawing.Point(0, 0);
            m_rightStatisticsPanel.Margin = new Padding(0);
            m_rightStatisticsPanel.Name = "m_rightStatisticsPanel";
            m_rightStatisticsPanel.Size = new System.Drawing.Size(300, 225);
            m_rightStatisticsPanel.TabIndex = 0;
            // 
            // m_leftStatisticsPanel
            //             
            m_leftStatisticsPanel.Dock = DockStyle.Fill;
            m_leftStatisticsPanel.Location = new System.Drawing.Point(300, 0);
            m_leftStatisticsPanel.Margin = new Padding(0);
            m_leftStatisticsPanel.Name = "m_leftStatisticsPanel";
            m_leftStatisticsPanel.Size = new System.Drawing.Size(300, 225);
            m_leftStatisticsPanel.TabIndex = 1;
            // 
            // m_rightRecommendationPanel
            //             
            m_rightRecommendationPanel.Dock = DockStyle.Fill;
            m_rightRecommendationPanel.Location = new System.Drawing.Point(0, 0);
            m_rightRecommendationPanel.Margin = new Padding(0);
            m_rightRecommendationPanel.Name = "m_rightRecommendationPanel";
            m_rightRecommendationPanel.Size = new System.Drawing.Size(300, 225);
            m_rightRecommendationPanel.TabIndex = 1;
            // 
            // m_leftRecommendationPanel
            //             
            m_leftRecommendationPanel.Dock = DockStyle.Fill;
            m_leftRecommendationPanel.Location = new System.Drawing.Point(300, 0);
            m_leftRecommendationPanel.Margin = new Padding(0);
            m_leftRecommendationPanel.Name = "m_leftRecommendationPanel";
            m_leftRecommendationPanel.Size = new System.Drawing.Size(300, 225);
            m_leftRecommendationPanel.TabIndex = 2;
            bottomLayout.ResumeLayout(false);
            topLayout.ResumeLayout(false);
            m_rightStatisticsPanel.ResumeLayout(false);
            m_leftStatisticsPanel.ResumeLayout(false);
            m_rightRecommendationPanel.ResumeLayout(false);
            m_leftRecommendationPanel.ResumeLayout(false);
            m_layout.ResumeLayout(false);
            m_layout.PerformLayout();
        }

        /// <summary>
        /// Right gets the Apply button, anchored bottom-right. Left gets the Reset button, anchored
        /// bottom-left. The date and heading labels are added only when that side has a data log.
        /// </summary>
        private void DecorateRecommendationsPanel(DoubleBufferedPanel panel, Zenrovio.Hia.Audiology.Side side)
        {
            if (panel != null)
            {
                // This 10 px margin is the Apply button's gap from the right edge and the Reset
                // button's gap from the left edge.
                int RightMargin = DataLoggingFormDirectorBase.MemoryMarginFromBottom;
                int RecommendationsButtonYMargin = 40;
                // One bold 10 pt font is shared by the date label and the heading on this panel.
                Font topFont = new Font("Segoe UI", 10, FontStyle.Bold);
                
                panel.SuspendLayout();

                switch (side)
                {
                    case Side.Right:
                        panel.Paint += this.RightRecommendationsBorder_Paint;
                        // Each rebuild creates a new Apply button and stores it in the static
                        // field in place of the earlier one.
                        m_applyRecommendationsButton = new RoundButton();
                        m_applyRecommendationsButton.Name = "m_applyRecommendationsButton";
                        // panel.Bottom is read before layout, so the button starts 40 px above the
                        // panel's initial bottom. The Bottom anchor keeps that distance as the
                        // panel resizes.
                        m_applyRecommendationsButton.Top = panel.Bottom - RecommendationsButtonYMargin;
                        m_applyRecommendationsButton.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.DataLogging_Form_ApplyRecommendation);
                        ThemeManager.Instance.ApplyTheme(m_applyRecommendationsButton, RoundButtonTheme.Main);
                        // The width is set after the theme, so the theme cannot override it. For
                        // example, a 300 px panel gives Left = 300 - 195 - 10 = 95.
                        m_applyRecommendationsButton.Width = 195;
                        m_applyRecommendationsButton.Left = panel.Width - m_applyRecommendationsButton.Width - RightMargin;
                        m_applyRecommendationsButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
                        m_applyRecommendationsButton.Height = 25;
                        m_applyRecommendationsButton.Visible = true;
                        // Starts disabled. PopulateRecommendationsList enables it once a checked,
                        // non-counseling recommendation exists.
                        m_applyRecommendationsButton.Enabled = false;
                        panel.Controls.Add(m_applyRecommendationsButton);

                        if (m_rightDataLog != null)
                        {
                            AntiAliasLabel rightStartDateLabel = new AntiAliasLabel();
                            // Assigned before the label is updated, because
                            // UpdateResetDataLogLabelForSide writes to this field and skips a null
                            // one.
                            this.m_rightStartDateLabel = rightStartDateLabel;
                            // This writes the first text: either the reset text or the date range.
                            this.UpdateResetDataLogLabelForSide(Side.Right);
                            rightStartDateLabel.Name = "rightStartDateLabel";
                            rightStartDateLabel.Font = topFont;
                            rightStartDateLabel.ForeColor = ColorTheme.GetColor(ThemeColor.DataLogging_LabelForeColor);
                            rightStartDateLabel.BackColor = System.Drawing.Color.Transparent;
                            // Top is 4 + 5 = 9 px.
                            rightStartDateLabel.Top = this.RecommendationsPanelTopMargin+5;
                            rightStartDateLabel.AutoSize = false;
                            rightStartDateLabel.Left = DataLoggingFormDirectorBase.RightStatisticsLeftMargin;
                            // The label starts as wide as the panel while sitting 15 px from the
                            // left. The left and right anchors keep both edge distances as the
                            // panel resizes.
                            rightStartDateLabel.Size = new System.Drawing.Size(panel.Width, 23);
                            rightStartDateLabel.TextAlign = ContentAlignment.TopCenter;
                            rightStartDateLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
                            panel.Controls.Add(rightStartDateLabel);

                            AntiAliasLabel rightRecommendationsLabel = new AntiAliasLabel();
                            rightRecommendationsLabel.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.DataLogging_Form_LadjRecommendations);
                            rightRecommendationsLabel.Name = "rightRecommendationsLabel";
                            rightRecommendationsLabel.Font = topFont;
                            rightRecommendationsLabel.ForeColor = ColorTheme.GetColor(ThemeColor.DataLogging_LabelForeColor);
                            rightRecommendationsLabel.BackColor = System.Drawing.Color.Transparent;
                            rightRecommendationsLabel.AutoSize = true;
                            // The heading sizes itself to its text and sits 29 px from the top and
                            // 30 px from the left, below the date label.
                            rightRecommendationsLabel.Top = this.RecommendationsPanelTopMargin + 25;
                            // The X position reuses a memory tab spacing constant, which is 30 px.
                            rightRecommendationsLabel.Left = DataLoggingFormDirectorBase.StandardMemoryTabYSpace;
                            rightRecommendationsLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left;
                            panel.Controls.Add(rightRecommendationsLabel);
                        }
                        break;
                    case Side.Left:
                        panel.Paint += this.LeftRecommendationsBorder_Paint;
                        RoundButton resetDataLog = new RoundButton();
                        resetDataLog.Name = "resetDataLog";
                        resetDataLog.Top = panel.Bottom - RecommendationsButtonYMargin;
                        resetDataLog.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.DataLogging_Form_ResetDataLog);
                        ThemeManager.Instance.ApplyTheme(resetDataLog, RoundButtonTheme.Main);
                        resetDataLog.Width = 195;
                        // Left is 10 px, and the bottom-left anchor keeps the button at that
                        // distance from the panel's left edge.
                        resetDataLog.Left = RightMargin;
                        resetDataLog.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
                        resetDataLog.Height = 25;
                        resetDataLog.Click += new EventHandler(this.resetDataLogButton_Click);
                        resetDataLog.Visible = true;
                        // Both sides are checked even though the button sits on the left panel,
                        // since the same button resets either side through the dialog.
                        bool rightHasData = this.RightDataLogSideManager.CanClearDataLog;
                        bool leftHasData = this.LeftDataLogSideManager.CanClearDataLog;
                        // Disabled only when neither side has anything to clear.
                        resetDataLog.Enabled = rightHasData || leftHasData;
                        panel.Controls.Add(resetDataLog);

                        if (m_leftDataLog != null)
                        {
                            AntiAliasLabel leftStartDateLabel = new AntiAliasLabel();
                            this.m_leftStartDateLabel = leftStartDateLabel;
                            this.UpdateResetDataLogLabelForSide(Side.Left);
                            leftStartDateLabel.Name = "leftStartDateLabel";
                            leftStartDateLabel.Font = topFont;
                            // Both labels on the left side use the second label colour.
                            leftStartDateLabel.ForeColor = ColorTheme.GetColor(ThemeColor.DataLogging_LabelForeColor2);
                            leftStartDateLabel.BackColor = System.Drawing.Color.Transparent;
                            leftStartDateLabel.Top = this.RecommendationsPanelTopMargin + 5;
                            leftStartDateLabel.AutoSize = false;
                            leftStartDateLabel.Left = DataLoggingFormDirectorBase.RightStatisticsLeftMargin;
                            leftStartDateLabel.TextAlign = ContentAlignment.TopCenter; 
                            leftStartDateLabel.Size = new System.Drawing.Size(panel.Width, 23);
                            leftStartDateLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
                            panel.Controls.Add(leftStartDateLabel);

                            AntiAliasLabel rightRecommendationsLabel = new AntiAliasLabel();
                            rightRecommendationsLabel.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.DataLogging_Form_LadjRecommendations);
                            rightRecommendationsLabel.Name = "rightRecommendationsLabel";
                            rightRecommendationsLabel.Font = topFont;
                            rightRecommendationsLabel.ForeColor = ColorTheme.GetColor(ThemeColor.DataLogging_LabelForeColor2);
                            rightRecommendationsLabel.BackColor = System.Drawing.Color.Transparent;
                            rightRecommendationsLabel.AutoSize = true;
                            rightRecommendationsLabel.Top = this.RecommendationsPanelTopMargin + 25;
                            rightRecommendationsLabel.Left = DataLoggingFormDirectorBase.StandardMemoryTabYSpace;
                            rightRecommendationsLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left;
                            panel.Controls.Add(rightRecommendationsLabel);
                        }
                        break;
                }
                panel.ResumeLayout(false);
                // Layout runs here because only this panel was suspended in this method.
                panel.PerformLayout();
            }
        }

        /// <summary>
        /// The statistics panel is decorated only for a side with a data log. The memory tab column
        /// is added only when that side has two or more memories, so a single-memory side leaves
        /// the button array and the All tab null.
        /// </summary>
        private void DecorateStatiscticsPanel(DoubleBufferedPanel panel, Zenrovio.Hia.Audiology.Side side)
        {
            if (panel != null)
            {
                panel.SuspendLayout();

                switch (side)
                {
                    case Side.Right:
                        if (m_rightDataLog != null)
                        {
                            // The statistics panels come from DesignLayout as CorneredPanel, so
                            // they get the custom paint. Any other panel gets no border painting.
                            if (panel is CorneredPanel)
                            {
                                ((CorneredPanel)panel).CustomPaint += new CustomPaintEventHandler(this.RightStatisticsBorder_Paint);
                            }

                            m_rightMemoryButtonPanel = new DoubleBufferedPanel();
                            m_rightMemoryButtonPanel.Name = "m_rightMemoryButtonPanel";
                            m_rightMemoryButtonPanel.BackColor = System.Drawing.Color.Transparent;
                            m_rightMemoryButtonPanel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
                            // The paint handler is attached even for a single-memory side, but the
                            // column is added to the statistics panel only when the side has two
                            // or more memories.
                            m_rightMemoryButtonPanel.Paint += new PaintEventHandler(this.RightMemoryBorder_Paint);
                            if (State.RightContext.MemoryCount > 1)
                            {
                                // The column is sized as 33 + 30 px per memory. For example, 4
                                // memories give 153, so the panel is 163 px high and sits 163 px
                                // above the bottom of the statistics panel.
                                int panelHeight = 33 + (State.RightContext.MemoryCount * DataLoggingFormDirectorBase.StandardMemoryTabYSpace);
                                // For example, a 225 px statistics panel with 4 memories gives Top
                                // = 225 - 153 - 10 = 62.
                                m_rightMemoryButtonPanel.Top = panel.Height - panelHeight - DataLoggingFormDirectorBase.MemoryMarginFromBottom;
                                m_rightMemoryButtonPanel.Width = DataLoggingFormDirectorBase.StandardMemoryTabXSpace;
                                m_rightMemoryButtonPanel.Left = panel.Width - m_rightMemoryButtonPanel.Width - 3;
                                m_rightMemoryButtonPanel.Height = panelHeight + DataLoggingFormDirectorBase.MemoryMarginFromBottom;
                                panel.Controls.Add(m_rightMemoryButtonPanel);

                                // Holds one slot per memory plus the All tab, which is always
                                // stored in the last slot. EnableMemoryButtons and
                                // DisableMemoryButtons rely on this layout to skip it.
                                m_rightMemoryButtons = new Control[State.RightContext.MemoryCount + 1];

                                // The theme is applied before the button is positioned, so its
                                // themed Height is known when it is subtracted.
                                GraphicButton aButton = new GraphicButton();
                                ThemeManager.Instance.ApplyTheme(aButton, ButtonTheme.MemoryAll);
                                // With the example above, this is 163 - 153 - 5 = 5 px, so the All
                                // tab is at the top of the column.
                                aButton.Top = m_rightMemoryButtonPanel.Height - panelHeight - 5;
                                // Left is 0 inside the 18 px column.
                                aButton.Left = 0;
                                aButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
                                aButton.BackColor = System.Drawing.Color.Transparent;
                                // The string tag marks the All tab. Memory buttons carry their int
                                // index, and click and hover code tells the two apart by the tag
                                // type.
                                aButton.Tag = DataLoggingFormDirectorBase.AllMemoryTabTag;
                                // The All tab and the memory buttons share one click handler,
                                // which tells them apart by their tag.
                                aButton.Click += new EventHandler(this.RightMemoryButton_Click);
                                m_rightMemoryButtonPanel.Controls.Add(aButton);
                                m_rightAllMemoryTab = aButton;

                                // Each button lowers panelHeight by its own height plus the gap,
                                // so the next button's Top moves down and the buttons stack from
                                // the top.
                                panelHeight -= aButton.Height;
                                // For example, with a themed All tab h px high, panelHeight
                                // becomes 153 - h - 2. The first memory button's Top is then 163 -
                                // (151 - h) - 5 = h + 7, which is 2 px below the tab.
                                panelHeight -= DataLoggingFormDirectorBase.AllMemoryButtonGap;

                                m_rightMemoryButtons[State.RightContext.MemoryCount] = aButton;

                                for (int i = 0; i < State.RightContext.MemoryCount; i++)
                                {
                                    aButton = new GraphicButton();
                                    ThemeManager.Instance.ApplyTheme(aButton, ButtonTheme.MemoryStandard);
                                    aButton.Top = m_rightMemoryButtonPanel.Height - panelHeight - 5;
                                    aButton.Left = 0;
                                    // Only the current memory starts pressed.
                                    // State_MemoryModeChanged and State_MemoryChanged later update
                                    // the images.
                                    if (i == State.RightContext.CurrentMemoryIndex)
                                    {
                                        // The current memory gets the Down image and every other
                                        // memory the Up image.
                                        aButton.NormalImage = ThemeManager.Instance.GetButtonThemeImage(ButtonTheme.MemoryStandard, ButtonImageType.Down);
                                    }
                                    else
                                    {
                                        aButton.NormalImage = ThemeManager.Instance.GetButtonThemeImage(ButtonTheme.MemoryStandard, ButtonImageType.Up);
                                    }
                                    aButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
                                    aButton.BackColor = System.Drawing.Color.Transparent;
                                    // The text shows the one-based number, so index 0 reads "1".
                                    aButton.Text = System.Convert.ToString(i + 1, 10);
                                    aButton.Tag = i;
                                    aButton.Click += new EventHandler(this.RightMemoryButton_Click);
                                    m_rightMemoryButtonPanel.Controls.Add(aButton);
                                    panelHeight -= aButton.Height;
                                    panelHeight -= DataLoggingFormDirectorBase.MemoryButtonGap;
                                    m_rightMemoryButtons[i] = aButton;
                                }
                            }

                            m_rightSelectButton = new GraphicToggleButton();
                            m_rightSelectButton.Top = this.StatisticsPanelTopMargin;
                            ThemeManager.Instance.ApplyTheme(m_rightSelectButton, ButtonTheme.SideWheelRight);
                            // Places the wheel button so that its image centre lines up with the
                            // statistics border inset, counting from the right edge.
                            int RightMargin = panel.Width - StatisticsPanelInsideMargin;
                            // For example, a 300 px panel, a 27 px inside margin and a 40 px wide
                            // wheel button give RightMargin = 273 and Left = 273 - (40 - 20) =
                            // 253.
                            int ButtonImageRightMarginButton = m_rightSelectButton.Width - DataLoggingFormDirectorBase.SideButtonInsideHalfWidth;
                            m_rightSelectButton.Left = RightMargin - ButtonImageRightMarginButton;

                            m_rightSelectButton.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
                            m_rightSelectButton.BackColor = System.Drawing.Color.Transparent;
                            // Disabled, but it shows the pressed image so the side still reads as
                            // selected.
                            m_rightSelectButton.DisabledImage = m_rightSelectButton.DownImage;
                            // With Enabled false, clicks on the wheel buttons do nothing on this
                            // screen.
                            m_rightSelectButton.Enabled = false;
                            panel.Controls.Add(m_rightSelectButton);
                        }
                        break;

                    case Side.Left:
                        if (m_leftDataLog != null)
                        {
                            if (panel is CorneredPanel)
                            {
                                ((CorneredPanel)panel).CustomPaint += new CustomPaintEventHandler(this.LeftStatisticsBorder_Paint);
                            }

                            m_leftMemoryButtonPanel = new DoubleBufferedPanel();
                            m_leftMemoryButtonPanel.Name = "m_leftMemoryButtonPanel";
                            m_leftMemoryButtonPanel.BackColor = System.Drawing.Color.Transparent;
                            m_leftMemoryButtonPanel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
                            m_leftMemoryButtonPanel.Paint += new PaintEventHandler(this.LeftMemoryBorder_Paint);
                            // The left column uses the same layout as the right, based on the left
                            // context's memory count and current index.
                            if (m_leftDataLog != null && State.LeftContext.MemoryCount > 1)
                            {
                                int panelHeight = 33 + (State.LeftContext.MemoryCount * DataLoggingFormDirectorBase.StandardMemoryTabYSpace);
                                m_leftMemoryButtonPanel.Top = panel.Height - panelHeight - DataLoggingFormDirectorBase.MemoryMarginFromBottom;
                                m_leftMemoryButtonPanel.Width = DataLoggingFormDirectorBase.StandardMemoryTabXSpace;
                                m_leftMemoryButtonPanel.Left = panel.Width - m_leftMemoryButtonPanel.Width - 3;
                                m_leftMemoryButtonPanel.Height = panelHeight + DataLoggingFormDirectorBase.MemoryMarginFromBottom;
                                panel.Controls.Add(m_leftMemoryButtonPanel);

                                m_leftMemoryButtons = new Control[State.LeftContext.MemoryCount + 1];

                                GraphicButton aButton = new GraphicButton();
                                ThemeManager.Instance.ApplyTheme(aButton, ButtonTheme.MemoryAll);
                                aButton.Top = m_leftMemoryButtonPanel.Height - panelHeight - 5;
                                aButton.Left = 0;
                                aButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
                                aButton.BackColor = System.Drawing.Color.Transparent;
                                aButton.Tag = DataLoggingFormDirectorBase.AllMemoryTabTag;
                                aButton.Click += new EventHandler(this.LeftMemoryButton_Click);
                                m_leftMemoryButtonPanel.Controls.Add(aButton);
                                m_leftAllMemoryTab = aButton;

                                panelHeight -= aButton.Height;
                                panelHeight -= DataLoggingFormDirectorBase.AllMemoryButtonGap;

                                m_leftMemoryButtons[State.LeftContext.MemoryCount] = aButton;

                                for (int i = 0; i < State.LeftContext.MemoryCount; i++)
                                {
                                    aButton = new GraphicButton();
                                    ThemeManager.Instance.ApplyTheme(aButton, ButtonTheme.MemoryStandard);
                                    aButton.Top = m_leftMemoryButtonPanel.Height - panelHeight - 5;
                                    aButton.Left = 0;
                                    if (i == State.LeftContext.CurrentMemoryIndex)
                                    {
                                        aButton.NormalImage = ThemeManager.Instance.GetButtonThemeImage(ButtonTheme.MemoryStandard, ButtonImageType.Down);
                                    }
                                    else
                                    {
                                        aButton.NormalImage = ThemeManager.Instance.GetButtonThemeImage(ButtonTheme.MemoryStandard, ButtonImageType.Up);
                                    }
                                    aButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
                                    aButton.BackColor = System.Drawing.Color.Transparent;
                                    aButton.Text = System.Convert.ToString(i + 1, 10);
                                    aButton.Tag = i;
                                    aButton.Click += new EventHandler(this.LeftMemoryButton_Click);
                                    m_leftMemoryButtonPanel.Controls.Add(aButton);
                                    panelHeight -= aButton.Height;
                                    panelHeight -= DataLoggingFormDirectorBase.MemoryButtonGap;
                                    m_leftMemoryButtons[i] = aButton;
                                }
                            }

                            m_leftSelectButton = new GraphicToggleButton();
                            m_leftSelectButton.Top = this.StatisticsPanelTopMargin;
                            ThemeManager.Instance.ApplyTheme(m_leftSelectButton, ButtonTheme.SideWheelLeft);
                            // The left wheel button is pinned to the top-left corner instead of
                            // being measured from the border inset.
                            m_leftSelectButton.Left = 0;
                            m_leftSelectButton.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left;
                            m_leftSelectButton.BackColor = System.Drawing.Color.Transparent;
                            m_leftSelectButton.DisabledImage = m_leftSelectButton.DownImage;
                            m_leftSelectButton.Enabled = false;
                            panel.Controls.Add(m_leftSelectButton);
                        }
                        break;
                }
                panel.ResumeLayout(false);
                panel.PerformLayout();
            }
        }

        /// <summary>
        /// Only Left and Right are accepted. The list panel passed on is the instance field, which
        /// the subclass must assign before calling this.
        /// </summary>
        protected void PopulateRecommendationsList(Zenrovio.Hia.Audiology.Side side, RecommendationCategory recommendationScreen)
        {
            switch (side)
            {
                case Side.Right:
                    this.PopulateRecommendationsList(Side.Right, recommendationScreen, m_rightRecommendationListPanel);
                    break;
                case Side.Left:
                    this.PopulateRecommendationsList(Side.Left, recommendationScreen, m_leftRecommendationListPanel);
                    break;
                default:
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "{0} side is not supported!", side));
            }
        }
        /// <summary>
        /// Rebuilds the list for the current memory or memories while keeping the scroll offset.
        /// Side values other than Right read the left manager.
        /// </summary>
        protected void PopulateRecommendationsList(Zenrovio.Hia.Audiology.Side side, RecommendationCategory recommendationScreen, Panel recommendationsListPanel)
        {
            IRecommendationsManager recommendationsManager;
            ArrayList recommendations;
            if (side == Side.Right)
            {
                recommendationsManager = this.RightDataLogSideManager.RecommendationsManager;
                recommendations = recommendationsManager.GetRecommendations(AddMemoryToRecommendationCategory(recommendationScreen, State.RightContext));
            }
            else
            {
                recommendationsManager = this.LeftDataLogSideManager.RecommendationsManager;
                recommendations = recommendationsManager.GetRecommendations(AddMemoryToRecommendationCategory(recommendationScreen, State.LeftContext));
            }

            // The parent's layout is suspended as well, so it is not laid out again after every
            // control added to the list.
            if (recommendationsListPanel.Parent != null)
            {
                recommendationsListPanel.Parent.SuspendLayout();
            }
            recommendationsListPanel.SuspendLayout();

            // AutoScrollPosition is read back as negative offsets but is set with positive ones,
            // so the sign is flipped to restore the same view.
            Point ScrollPosition = new Point(-recommendationsListPanel.AutoScrollPosition.X, -recommendationsListPanel.AutoScrollPosition.Y);
            // The old controls are snapshotted first, so removing them does not change the
            // collection while it is being enumerated. New panels are added before the old ones
            // are removed, so the panel is never empty during the rebuild.
            Control[] controlsToBeRemoved = new Control[recommendationsListPanel.Controls.Count];
            // By the end of the copy loop, newCount equals the old control count.
            int newCount = 0;

            foreach (Control aControl in recommendationsListPanel.Controls)
            {
                controlsToBeRemoved[newCount] = aControl;
                newCount++;
            }

            // Added in reverse order because each later control docked to Top is placed above the
            // earlier ones. This leaves item 0 at the top.
            for (int i = recommendations.Count - 1; i >= 0; i--)
            {
                // Each recommendation gets its own RecommendationPanel. The items must implement
                // IRecommendation, or the cast throws.
                RecommendationPanel aPanel = new RecommendationPanel((IRecommendation)recommendations[i]);
                aPanel.Dock = DockStyle.Top;
                aPanel.TabStop = false;
                recommendationsListPanel.Controls.Add(aPanel);
            }


            foreach (Control controlToBeRemoved in controlsToBeRemoved)
            {
                if (controlToBeRemoved != null)
                {
                    recommendationsListPanel.Controls.Remove(controlToBeRemoved);
                    // The old panels are disposed after they are removed, so their handles go away
                    // with them.
                    controlToBeRemoved.Dispose();
                }
            }

            recommendationsListPanel.ResumeLayout();
            if (recommendationsListPanel.Parent != null)
            {
                recommendationsListPanel.Parent.ResumeLayout();
            }

            // AutoScroll is switched on only after the rebuild, just before the saved offset is
            // applied.
            recommendationsListPanel.AutoScroll = true;

            // For example, a list scrolled 120 px down reads back as (0, -120), is saved as (0,
            // 120) and set again here.
            recommendationsListPanel.AutoScrollPosition = ScrollPosition;
            // Uses the shared static button, so this must only run after the right recommendations
            // panel has been decorated.
            m_applyRecommendationsButton.Enabled = ShouldApplyButtonBeEnabled(recommendationScreen);
        }
        /// <summary>
        /// Only exact RecommendationPanel instances are synchronized, because the GetType
        /// comparison skips subclasses and all other controls. Each panel updates its check box
        /// from its recommendation.
        /// </summary>
        protected void SynchronizeRecommendationList(Panel recommendationsListPanel)
        {
            foreach(Control aControl in recommendationsListPanel.Controls)
            {
                if (aControl.GetType() == typeof(RecommendationPanel))
                {
                    RecommendationPanel theRecommendationPanel = (RecommendationPanel)aControl;
                    theRecommendationPanel.SynchronizeCheckWithRecommendation();
                }
            }
        }
        /// <summary>
        /// The count covers both sides, so a checked item on either side enables the single Apply
        /// button.
        /// </summary>
        protected bool ShouldApplyButtonBeEnabled(RecommendationCategory recommendationScreen)
        {
            return NumberOfCheckedRecommendations(recommendationScreen) > 0;
        }
        /// <summary>
        /// Counts checked recommendations on every side that has a data log. Counseling
        /// recommendations are never counted, so they neither enable Apply nor change the undo
        /// grouping.
        /// </summary>
        private int NumberOfCheckedRecommendations(RecommendationCategory recommendationScreen)
        {
            IRecommendationsManager recommendationsManager;
            ArrayList recommendations;
            int numCheckedRecommendations = 0;
            if (m_rightDataLog != null)
            {
                recommendationsManager = this.RightDataLogSideManager.RecommendationsManager;
                recommendations = recommendationsManager.GetRecommendations(AddMemoryToRecommendationCategory(recommendationScreen, State.RightContext));
                foreach(IRecommendation aRecommendation in recommendations)
                {
                    if (aRecommendation.Checked && !aRecommendation.Counseling)
                    {
                        numCheckedRecommendations++;
                    }
                }
            }
            if (m_leftDataLog != null)
            {
                recommendationsManager = this.LeftDataLogSideManager.RecommendationsManager;
                recommendations = recommendationsManager.GetRecommendations(AddMemoryToRecommendationCategory(recommendationScreen, State.LeftContext));
                foreach(IRecommendation aRecommendation in recommendations)
                {
                    if (aRecommendation.Checked && !aRecommendation.Counseling)
                    {
                        numCheckedRecommendations++;
                    }
                }
            }
            return numCheckedRecommendations;
        }
        /// <summary>
        /// Combines the screen category with memory flags. In All mode every memory is included,
        /// and in Individual mode only the current memory is. Indices 4 and above add no flag, so
        /// with a 5th memory current only the screen flags remain.
        /// </summary>
        private RecommendationCategory AddMemoryToRecommendationCategory(RecommendationCategory screen, SideContext context)
        {
            // For example, All mode with memories at indices 0, 1 and 2 adds Memory1, Memory2 and
            // Memory3. Individual mode with index 1 adds only Memory2.
            RecommendationCategory Combined = screen;
            if (context.CurrentMemoryMode == MemoryMode.All)
            {
                foreach(IMemory aMemory in context.Instrument.Memories)
                {
                    // The switch uses each memory's own MemoryIndex, not its position in the
                    // collection.
                    switch(aMemory.MemoryIndex)
                    {
                        case 0:
                            Combined = Combined | RecommendationCategory.Memory1;
                            break;
                        case 1:
                            Combined = Combined | RecommendationCategory.Memory2;
                            break;
                        case 2:
                            Combined = Combined | RecommendationCategory.Memory3;
                            break;
                        case 3:
                            Combined = Combined | RecommendationCategory.Memory4;
                            break;
                        case 4:
                            break;
                        case 5:
                            break;
                        default:
                            break;
                    }
                }
            }
            else
            {
                switch(context.CurrentMemoryIndex)
                {
                    case 0:
                        Combined = Combined | RecommendationCategory.Memory1;
                        break;
                    case 1:
                        Combined = Combined | RecommendationCategory.Memory2;
                        break;
                    case 2:
                        Combined = Combined | RecommendationCategory.Memory3;
                        break;
                    case 3:
                        Combined = Combined | RecommendationCategory.Memory4;
                        break;
                    case 4:
                        break;
                    case 5:
                        break;
                    default:
                        break;
                }
            }
            return Combined;
        }


        
        /// <summary>
        /// This is virtual so a subclass can replace the drawing. This version fills the gradient
        /// border first and then draws the watermark over it.
        /// </summary>
        protected virtual void RightStatisticsBorder_Paint(object sender, PaintEventArgs e)
        {
            if (sender is Control)
            {
                Control theControl = sender as Control;
                // A new gradient brush is built from the two theme colours on each paint and
                // disposed at the end of it.
                using (LinearGradientBrush brush = new LinearGradientBrush(theControl.ClientRectangle, ColorTheme.GetColor(ThemeColor.DataLogging_BackColor), ColorTheme.GetColor(ThemeColor.DataLogging_BackColor2), LinearGradientMode.Vertical))
                {
                    using (Pen pen = new Pen(ColorTheme.GetColor(ThemeColor.DataLogging_PanelBorder), 2))
                    {
                        CommonDrawingFunctions.DrawBorderAndFillControl(theControl, e.Graphics, brush, pen, this.StatisticsPanelTopMargin, 0, DataLoggingFormDirectorBase.RightStatisticsLeftMargin, this.StatisticsPanelInsideMargin, true, false, false, true);
                    }
                }

                // The watermark is skipped when no data log is reachable.
                IDataLog dataLog = null;
                if (State != null && State.FittingDataManager != null && RightDataLogSideManager != null)
                {
                    dataLog = this.RightDataLogSideManager.DataLog;
                }

                // The watermark is drawn after the fill, so it appears on top of the gradient.
                DrawWatermark(dataLog, theControl, e.Graphics);
            }
        }

        /// <summary>
        /// Draws "simulated" in preference to "retrieved". When neither applies, the text is empty
        /// and nothing visible is drawn.
        /// </summary>
        private void DrawWatermark(IDataLog dataLog, Control ctrl, Graphics g)
        {
            // A null log draws nothing.
            if (dataLog != null)
            {
                string watermarkText = string.Empty;

                if (dataLog.IsDataSimulated)
                {
                    // The translated text is a format string, and the newline is passed as its
                    // argument so the text breaks onto two lines.
                    watermarkText = string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys.DataLoggingForm_DataSimulatedWatermarkText), Environment.NewLine);
                }
                else if (dataLog.IsDataRetrieved)
                {
                    watermarkText = string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys.DataLoggingForm_DataRetrievedWatermarkText), Environment.NewLine);
                }

                using (Brush brush = new SolidBrush(Color.LightGray))
                {
                    // For example, a 300 px control with a 27 px inside margin leaves 300 - 27 -
                    // 20 = 253 px. The font shrinks from 40 points until the measured text is at
                    // most 253 px wide.
                    float finalFontSize = 40.0F;
                    Font f = new Font("Arial", finalFontSize, FontStyle.Bold);
                    SizeF size = g.MeasureString(watermarkText, f);

                    // Shrinks the font 1 point at a time from 40 until the text fits between the
                    // inner margins. If the width never allows any size to fit, the size reaches 0
                    // and the Font constructor throws.
                    while (size.Width > ctrl.Width - this.StatisticsPanelInsideMargin - DataLoggingFormDirectorBase.SideButtonInsideHalfWidth)
                    {
                        finalFontSize--;
                        f = new Font(f.FontFamily, finalFontSize, FontStyle.Bold);
                        size = g.MeasureString(watermarkText, f);
                    }

                    // The text is centred in the client area using the last measured size.
                    g.DrawString(watermarkText, f, brush, new RectangleF(new System.Drawing.PointF((float)((ctrl.ClientRectangle.Width - size.Width) / 2), (float)((ctrl.ClientRectangle.Height - size.Height) / 2)), size));
                }
            }
        }

        /// <summary>
        /// This mirrors the right handler, using the left data log and the flag set that the left
        /// border needs.
        /// </summary>
        protected virtual void LeftStatisticsBorder_Paint(object sender, PaintEventArgs e)
        {
            if (sender is Control)
            {
                Control theControl = sender as Control;
                using (LinearGradientBrush brush = new LinearGradientBrush(theControl.ClientRectangle, ColorTheme.GetColor(ThemeColor.DataLogging_BackColor), ColorTheme.GetColor(ThemeColor.DataLogging_BackColor2), LinearGradientMode.Vertical))
                {
                    using (Pen pen = new Pen(ColorTheme.GetColor(ThemeColor.DataLogging_PanelBorder), 2))
                    {
                        CommonDrawingFunctions.DrawBorderAndFillControl(theControl, e.Graphics, brush, pen, this.StatisticsPanelTopMargin, 0, DataLoggingFormDirectorBase.RightStatisticsLeftMargin, this.StatisticsPanelInsideMargin, false, true, true, false);
                    }
                }

                IDataLog dataLog = null;
                if (State != null && State.FittingDataManager != null && LeftDataLogSideManager != null)
                {
                    dataLog = this.LeftDataLogSideManager.DataLog;
                }

                DrawWatermark(dataLog, theControl, e.Graphics);
            }
        }

        protected virtual void RightRecommendationsBorder_Paint(object sender, PaintEventArgs e)
        {
            if (sender is Control)
            {
                Control theControl = sender as Control;

                // A LinearGradientBrush cannot be built from an empty rectangle, so painting is
                // skipped until the panel has a size.
                if(theControl.Height == 0 || theControl.Width == 0)
                {
                    return;
                }

                float borderWidth = 2;
                using (LinearGradientBrush brush = new LinearGradientBrush(theControl.ClientRectangle, ColorTheme.GetColor(ThemeColor.DataLogging_BackColor), ColorTheme.GetColor(ThemeColor.DataLogging_BackColor2), LinearGradientMode.Vertical))
                {
                    using (Pen pen = new Pen(ColorTheme.GetColor(ThemeColor.DataLogging_PanelBorder), borderWidth))
                    {
                        using (Pen selectorPen = new Pen(Color.DarkGray, 9))
                        {                                
                            CommonDrawingFunctions.DrawBorderAndFillControl(theControl, e.Graphics, brush, pen, this.RecommendationsPanelTopMargin, this.RecommendationsPanelBottomMargin, DataLoggingFormDirectorBase.RightStatisticsLeftMargin, 0, true, false, false, true);

                            // For example, a 225 px panel gives 225 - 4 - 26 - 4 = 191 px of strip
                            // height.
                            float heightToCover = theControl.Height - (borderWidth * 2) - this.RecommendationsPanelBottomMargin - this.RecommendationsPanelTopMargin;
                            // Repaints a strip 4 px wide over the inner vertical border edge, so
                            // the panel reads as open toward the statistics side.
                            e.Graphics.FillRectangle(brush, theControl.Width - (borderWidth * 2), this.RecommendationsPanelTopMargin + borderWidth - 1, borderWidth * 2, heightToCover);
                        
                            selectorPen.EndCap = LineCap.Round;

                            // For example, for a panel at Top 0 that is 225 px high, the selector
                            // line runs from y 44 to y 225 - 26 - 20 = 179.
                            int TopMargin = 40;
                            int BottomMargin = DataLoggingFormDirectorBase.SideButtonInsideHalfWidth;
                            // A 9 px rounded line on the right edge, 40 px below the top margin
                            // and 20 px above the bottom margin. It is drawn a second time in the
                            // opposite direction so that both ends get the round cap.
                            e.Graphics.DrawLine(selectorPen, theControl.Width, theControl.Top + this.RecommendationsPanelTopMargin + TopMargin, theControl.Width, theControl.Bottom - this.RecommendationsPanelBottomMargin - BottomMargin);
                            e.Graphics.DrawLine(selectorPen, theControl.Width, theControl.Bottom - this.RecommendationsPanelBottomMargin - BottomMargin, theControl.Width, theControl.Top + this.RecommendationsPanelTopMargin + TopMargin);
                        }
                    }
                }
            }
        }

        protected virtual void LeftRecommendationsBorder_Paint(object sender, PaintEventArgs e)
        {
            if (sender is Control)
            {
                Control theControl = sender as Control;

                if (theControl.Height == 0 || theControl.Width == 0)
                {
                    return;
                }

                float borderWidth = 2;
                using (LinearGradientBrush brush = new LinearGradientBrush(theControl.ClientRectangle, ColorTheme.GetColor(ThemeColor.DataLogging_BackColor), ColorTheme.GetColor(ThemeColor.DataLogging_BackColor2), LinearGradientMode.Vertical))
                {
                    using (Pen pen = new Pen(ColorTheme.GetColor(ThemeColor.DataLogging_PanelBorder), borderWidth))
                    {
                        using (Pen selectorPen = new Pen(Color.DarkGray, 9))
                        {
                            CommonDrawingFunctions.DrawBorderAndFillControl(theControl, e.Graphics, brush, pen, this.RecommendationsPanelTopMargin, this.RecommendationsPanelBottomMargin, 0, this.RecommendationsPanelInsideMargin, false, true, true, false);

                            float heightToCover = theControl.Height - (borderWidth * 2) - this.RecommendationsPanelBottomMargin - this.RecommendationsPanelTopMargin;
                            // The left strip starts at x -1 and covers the inner border edge on
                            // the side facing the right panel.
                            e.Graphics.FillRectangle(brush, -1, this.RecommendationsPanelTopMargin + borderWidth - 1, borderWidth * 2, heightToCover);

                            selectorPen.EndCap = LineCap.Round;

                            int TopMargin = 40;
                            int BottomMargin = DataLoggingFormDirectorBase.SideButtonInsideHalfWidth;
                            // The left selector line is drawn along x 0, mirroring the right
                            // panel's line at its right edge.
                            e.Graphics.DrawLine(selectorPen, 0, theControl.Top + this.RecommendationsPanelTopMargin + TopMargin, 0, theControl.Bottom - this.RecommendationsPanelBottomMargin - BottomMargin);
                            e.Graphics.DrawLine(selectorPen, 0, theControl.Bottom - this.RecommendationsPanelBottomMargin - BottomMargin, 0, theControl.Top + this.RecommendationsPanelTopMargin + TopMargin);
                        }
                    }
                }
            }
        }

        protected virtual void RightMemoryBorder_Paint(object sender, PaintEventArgs e)
        {
            Control theControl = sender as Control;
            // Assumes the All tab exists. This handler is attached only when the memory column was
            // built, and that is also when the tab is created.
            if (m_rightAllMemoryTab.Visible)
            {
                // The fill is whatever colour UpdateMemoriesTab or State_MemoryModeChanged last
                // stored in the static field.
                using (Brush brush = new SolidBrush(m_rightMemoryButtonPanelColor))
                {
                    using (Pen pen = new Pen(this.StandardBorderColor, 1))
                    {
                        CommonDrawingFunctions.DrawBorderAndFillControl(theControl, e.Graphics, brush, pen, 0, 0, 0, 0, false, true, false, false);
                    }
                }
            }
        }

        protected virtual void LeftMemoryBorder_Paint(object sender, PaintEventArgs e)
        {
            Control theControl = sender as Control;
            if (m_leftAllMemoryTab.Visible)
            {
                using (Brush brush = new SolidBrush(m_leftMemoryButtonPanelColor))
                {
                    using (Pen pen = new Pen(this.StandardBorderColor, 1))
                    {
                        CommonDrawingFunctions.DrawBorderAndFillControl(theControl, e.Graphics, brush, pen, 0, 0, 0, 0, false, true, false, false);
                    }
                }
            }
        }

        /// <summary>
        /// Binaural recurses once for each side. In All mode every button shows pressed. In
        /// Individual mode only the current memory is pressed.
        /// </summary>
        protected virtual void State_MemoryModeChanged(MemoryMode memoryMode, Zenrovio.Hia.Audiology.Side side)
        {
            // For example, switching the right side to All fills the right column with
            // MemoryTabRegionAllColor and shows every right button pressed, including the All tab.
            Control[] memoryButtons;
            int currentMemoryIndex;
            Color panelColor;

            if (memoryMode == MemoryMode.All)
            {
                panelColor = this.MemoryTabRegionAllColor;
            }
            else
            {
                panelColor = this.MemoryTabRegionIndividualColor;
            }

            switch(side)
            {
                case Side.Left:
                    memoryButtons = m_leftMemoryButtons;
                    // The current index is needed only in Individual mode, to pick the one pressed
                    // button.
                    currentMemoryIndex = State.LeftContext.CurrentMemoryIndex;
                    if (m_leftMemoryButtonPanel != null)
                    {
                        m_leftMemoryButtonPanelColor = panelColor;
                        m_leftMemoryButtonPanel.Refresh();
                    }
                    break;
                case Zenrovio.Hia.Audiology.Side.Right:
                    memoryButtons = m_rightMemoryButtons;
                    currentMemoryIndex = State.RightContext.CurrentMemoryIndex;
                    if (m_rightMemoryButtonPanel != null)
                    {
                        m_rightMemoryButtonPanelColor = panelColor;
                        m_rightMemoryButtonPanel.Refresh();
                    }
                    break;
                case Zenrovio.Hia.Audiology.Side.Binaural:
                    State_MemoryModeChanged(memoryMode, Zenrovio.Hia.Audiology.Side.Right);
                    State_MemoryModeChanged(memoryMode, Zenrovio.Hia.Audiology.Side.Left);
                    return;
                default:
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "{0} side is not supported!", side));
            }

            if (memoryButtons != null)
            {
                // The loop casts each element to GraphicButton, which matches how the arrays are
                // filled in DecorateStatiscticsPanel.
                foreach (GraphicButton aButton in memoryButtons)
                {
                    if (aButton != null && !aButton.IsDisposed && aButton.Tag != null)
                    {
                        if (aButton.Tag.Equals(AllMemoryTabTag))
                        {
                            if (memoryMode == MemoryMode.All)
                            {
                                aButton.NormalImage = ThemeManager.Instance.GetButtonThemeImage(ButtonTheme.MemoryAll, ButtonImageType.Down);
                            }
                            else
                            {
                                aButton.NormalImage = ThemeManager.Instance.GetButtonThemeImage(ButtonTheme.MemoryAll, ButtonImageType.Up);
                            }
                        }
                        else
                        {
                            if (memoryMode == MemoryMode.All)
                            {
                                aButton.NormalImage = ThemeManager.Instance.GetButtonThemeImage(ButtonTheme.MemoryStandard, ButtonImageType.Down);
                            }
                            else
                            {
                                // The tag is a boxed int, so Equals with the int index compares
                                // the values.
                                if (aButton.Tag.Equals(currentMemoryIndex) && (memoryMode == MemoryMode.Individual))
                                {
                                    aButton.NormalImage = ThemeManager.Instance.GetButtonThemeImage(ButtonTheme.MemoryStandard, ButtonImageType.Down);
                                }
                                else
                                {
                                    aButton.NormalImage = ThemeManager.Instance.GetButtonThemeImage(ButtonTheme.MemoryStandard, ButtonImageType.Up);
                                }
                            }
                            // Tag holds the zero-based index, so the text is index + 1. For
                            // example, tag 0 reads "1".
                            aButton.Text = System.Convert.ToString((int)aButton.Tag + 1, CultureInfo.CurrentCulture);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Ignored until the view has been shown once. After that, it presses the button whose tag
        /// matches memoryIndex on each included side.
        /// </summary>
        protected virtual void State_MemoryChanged(int memoryIndex, Zenrovio.Hia.Audiology.Side side)
        {
            if (!_wasShownAtLeastOnce)
            {
                return;
            }
            List<Control> memoryButtons = new List<Control>();
            // SideHelper decides which side's button arrays are collected into the combined list.
            SideHelper helper = new SideHelper(side);

            if ((helper.IsSideIncluded(Side.Left)) && (m_leftMemoryButtons != null))
            {
                memoryButtons.AddRange(m_leftMemoryButtons);
            }
            if ((helper.IsSideIncluded(Side.Right)) && (m_rightMemoryButtons != null))
            {
                memoryButtons.AddRange(m_rightMemoryButtons);
            }

            bool notFound = true;
            // For example, with 2 memories on each side, side Binaural and memoryIndex 1, the list
            // is left 0, left 1, left All, right 0, right 1, right All. Left 1 matches, so both
            // All tabs show Up. With memoryIndex 5 nothing matches, and both All tabs show Down.
            foreach(GraphicButton aButton in memoryButtons)
            {
                if (aButton.Tag != null)
                {

                    if (aButton.Tag.Equals(DataLoggingFormDirectorBase.AllMemoryTabTag))
                    {
                        // notFound is shared across both sides' arrays, left first. Each All tab
                        // comes last in its array, so it shows pressed only if no memory button
                        // before it in the combined list matched.
                        if (notFound)
                        {
                            aButton.NormalImage = ThemeManager.Instance.GetButtonThemeImage(ButtonTheme.MemoryAll, ButtonImageType.Down);
                        }
                        else
                        {
                            aButton.NormalImage = ThemeManager.Instance.GetButtonThemeImage(ButtonTheme.MemoryAll, ButtonImageType.Up);
                        }
                    }
                    else
                    {
                        if (aButton.Tag.Equals(memoryIndex))
                        {
                            aButton.NormalImage = ThemeManager.Instance.GetButtonThemeImage(ButtonTheme.MemoryStandard, ButtonImageType.Down);
                            notFound = false;
                        }
                        else
                        {
                            aButton.NormalImage = ThemeManager.Instance.GetButtonThemeImage(ButtonTheme.MemoryStandard, ButtonImageType.Up);
                        }
                        aButton.Text = System.Convert.ToString((int)aButton.Tag + 1, CultureInfo.CurrentCulture);
                    }
                }
            }
            // Once a memory was found, the view drops back to Individual mode. With binaural
            // support, all three contexts are set.
            if (!notFound && _wasShownAtLeastOnce)
            {
                // When notFound is still true, for example for an index that no button carries,
                // the memory mode is left unchanged.
                if (State.SupportedSide == Side.Binaural)
                {
                    State.LeftContext.CurrentMemoryMode = MemoryMode.Individual;
                    State.RightContext.CurrentMemoryMode = MemoryMode.Individual;
                    State.BinauralContext.CurrentMemoryMode = MemoryMode.Individual;
                }
                else
                {
                    State.CurrentMemoryMode = MemoryMode.Individual;
                }
            }
        }

        private void RightMemoryButton_Click(object sender, EventArgs e)
        {
            if (sender is GraphicButton)
            {
                try
                {
                    GraphicButton clickedButton = sender as GraphicButton;
                    // The All tab carries the string tag. Every other button carries an int, which
                    // the else branch casts.
                    if (clickedButton.Tag.Equals(DataLoggingFormDirectorBase.AllMemoryTabTag))
                    {
                        // Outside Binaural, the right side is put into All mode whatever its
                        // memory count, and the right side is selected.
                        if (State.CurrentSide == Zenrovio.Hia.Audiology.Side.Binaural)
                        {
                            // Binaural All mode needs more than one memory on both sides.
                            // Otherwise only the right side switches, and only when it has more
                            // than one memory.
                            if ((State.LeftContext.MemoryCount > 1) && (State.RightContext.MemoryCount > 1))
                            {
                                State.BinauralContext.CurrentMemoryMode = MemoryMode.All;
                            }
                            else if (State.RightContext.MemoryCount > 1)
                            {
                                State.RightContext.CurrentMemoryMode = MemoryMode.All;
                                this.Controller.Gesture_SelectRightSideButtonClicked();
                            }
                        }
                        else
                        {
                            State.RightContext.CurrentMemoryMode = MemoryMode.All;
                            this.Controller.Gesture_SelectRightSideButtonClicked();
                        }
                    }
                    else
                    {
                        int memoryIndex = (int)clickedButton.Tag;
                        // If a mediator is available, it decides the new memory on both sides.
                        // Without one, the binaural fallback moves both sides only when both have
                        // that memory, and otherwise moves the right side alone and selects the
                        // right side.
                        MemorySwitchMediator mediator = SwitchMediatorBuilder.Instance.CreateMemorySwitchMediator(State.SupportedSide, State.CurrentSide, Zenrovio.Hia.Audiology.Side.Right, (int)clickedButton.Tag, State.RightContext, State.LeftContext);
                        // The mediator's result gives a memory index for each side, and both sides
                        // are then set back to Individual mode.
                        if (mediator != null)
                        {
                            SwitchResult result = mediator.ManageMemorySwitch();
                            State.LeftContext.SetCurrentMemory(result._NewLeftMemoryIndex);
                            State.RightContext.SetCurrentMemory(result._NewRightMemoryIndex);
                            State.LeftContext.CurrentMemoryMode = MemoryMode.Individual;
                            State.RightContext.CurrentMemoryMode = MemoryMode.Individual;
                        }
                        else
                        {
                            if (State.CurrentSide == Zenrovio.Hia.Audiology.Side.Binaural)
                            {
                                if ((State.LeftContext.MemoryCount > memoryIndex) && (State.RightContext.MemoryCount > memoryIndex))
                                {
                                    State.BinauralContext.SetCurrentMemory((int)clickedButton.Tag);
                                    State.BinauralContext.CurrentMemoryMode = MemoryMode.Individual;
                                    State.RightContext.CurrentMemoryMode = MemoryMode.Individual;
                                    State.LeftContext.CurrentMemoryMode = MemoryMode.Individual;
                                }
                                else if (State.RightContext.MemoryCount > memoryIndex)
                                {
                                    // For example, in Binaural with 2 memories on the left and 4
                                    // on the right, clicking right index 3 fails the check 2 > 3
                                    // and passes 4 > 3. Only the right side moves to index 3 and
                                    // becomes the selected side.
                                    State.RightContext.SetCurrentMemory((int)memoryIndex);
                                    State.RightContext.CurrentMemoryMode = MemoryMode.Individual;
                                    this.Controller.Gesture_SelectRightSideButtonClicked();
                                }
                            }
                            else
                            {
                                State.RightContext.SetCurrentMemory((int)clickedButton.Tag);
                                State.RightContext.CurrentMemoryMode = MemoryMode.Individual;
                            }
                        }
                    }
                }
                finally
                {
                    // Both columns are invalidated in the finally block, so their fills repaint
                    // even when switching throws.
                    if (m_leftMemoryButtonPanel != null)
                    {
                        m_leftMemoryButtonPanel.Invalidate();
                    }
                    if (m_rightMemoryButtonPanel != null)
                    {
                        m_rightMemoryButtonPanel.Invalidate();
                    }
                }
            }
        }

        private void LeftMemoryButton_Click(object sender, EventArgs e)
        {
            if (sender is GraphicButton)
            {
                try
                {
                    GraphicButton clickedButton = sender as GraphicButton;
                    // This mirrors RightMemoryButton_Click with the sides swapped. In the binaural
                    // fallback, only the left side moves when the right side lacks the index.
                    if (clickedButton.Tag.Equals(DataLoggingFormDirectorBase.AllMemoryTabTag))
                    {
                        if (State.CurrentSide == Zenrovio.Hia.Audiology.Side.Binaural)
                        {
                            if ((State.LeftContext.MemoryCount > 1) && (State.RightContext.MemoryCount > 1))
                            {
                                State.BinauralContext.CurrentMemoryMode = MemoryMode.All;
                            }
                            else if (State.LeftContext.MemoryCount > 1)
                            {
                                State.LeftContext.CurrentMemoryMode = MemoryMode.All;
                                this.Controller.Gesture_SelectLeftSideButtonClicked();
                            }
                        }
                        else
                        {
                            State.LeftContext.CurrentMemoryMode = MemoryMode.All;
                            this.Controller.Gesture_SelectLeftSideButtonClicked();
                        }
                    }
                    else
                    {
                        int memoryIndex = (int)clickedButton.Tag;
                        MemorySwitchMediator mediator = SwitchMediatorBuilder.Instance.CreateMemorySwitchMediator(State.SupportedSide, State.CurrentSide, Zenrovio.Hia.Audiology.Side.Left, (int)clickedButton.Tag, State.RightContext, State.LeftContext);
                        if (mediator != null)
                        {
                            SwitchResult result = mediator.ManageMemorySwitch();
                            State.LeftContext.SetCurrentMemory(result._NewLeftMemoryIndex);
                            State.RightContext.SetCurrentMemory(result._NewRightMemoryIndex);
                            State.LeftContext.CurrentMemoryMode = MemoryMode.Individual;
                            State.RightContext.CurrentMemoryMode = MemoryMode.Individual;
                        }
                        else
                        {
                            if (State.CurrentSide == Zenrovio.Hia.Audiology.Side.Binaural)
                            {
                                if ((State.LeftContext.MemoryCount > memoryIndex) && (State.RightContext.MemoryCount > memoryIndex))
                                {
                                    State.BinauralContext.SetCurrentMemory((int)clickedButton.Tag);
                                    State.BinauralContext.CurrentMemoryMode = MemoryMode.Individual;
                                    State.RightContext.CurrentMemoryMode = MemoryMode.Individual;
                                    State.LeftContext.CurrentMemoryMode = MemoryMode.Individual;
                                }
                                else if (State.LeftContext.MemoryCount > memoryIndex)
                                {
                                    State.LeftContext.SetCurrentMemory(memoryIndex);
                                    State.LeftContext.CurrentMemoryMode = MemoryMode.Individual;
                                    this.Controller.Gesture_SelectLeftSideButtonClicked();
                                }
                            }
                            else
                            {
                                State.LeftContext.SetCurrentMemory((int)clickedButton.Tag);
                                State.LeftContext.CurrentMemoryMode = MemoryMode.Individual;
                            }
                        }
                    }
                }
                finally
                {
                    if (m_leftMemoryButtonPanel != null)
                    {
                        m_leftMemoryButtonPanel.Invalidate();
                    }
                    if (m_rightMemoryButtonPanel != null)
                    {
                        m_rightMemoryButtonPanel.Invalidate();
                    }
                }
            }
        }

        /// <summary>
        /// Initialization calls this once with both flags true, after decoration. The arrays
        /// include the All tab, so it gets the handler too, and its first hover only unhooks the
        /// handler.
        /// </summary>
        private void EnableMemoryButtonMouseHoverEvents(bool enableRight, bool enableLeft)
        {
            if (m_rightMemoryButtons != null)
            {
                for (int i = 0; i < m_rightMemoryButtons.Length; i++)
                {
                    // The handler is removed before it is added, so repeated calls never attach it
                    // twice.
                    m_rightMemoryButtons[i].MouseHover -= new EventHandler(RightMemoryButton_MouseHover);
                    if (enableRight)
                    {
                        m_rightMemoryButtons[i].MouseHover += new EventHandler(RightMemoryButton_MouseHover);
                    }
                }
            }
            if (m_leftMemoryButtons != null)
            {
                for (int i = 0; i < m_leftMemoryButtons.Length; i++)
                {
                    m_leftMemoryButtons[i].MouseHover -= new EventHandler(LeftMemoryButton_MouseHover);
                    if (enableLeft)
                    {
                        m_leftMemoryButtons[i].MouseHover += new EventHandler(LeftMemoryButton_MouseHover);
                    }
                }
            }
        }

        protected void DisableMemoryButtons(Zenrovio.Hia.Audiology.Side side)
        {
            Control[] buttons = null;
            // Any side other than Right or Left leaves buttons null, so the call does nothing.
            if (side == Zenrovio.Hia.Audiology.Side.Right)
            {
                buttons = m_rightMemoryButtons;
            }
            else if (side == Zenrovio.Hia.Audiology.Side.Left)
            {
                buttons = m_leftMemoryButtons;
            }
            if (buttons != null)
            {
                // For example, 4 memories give an array of 5. Indices 0 to 3 are changed, and the
                // All tab at index 4 is not.
                int buttonCount = buttons.Length;
                // Stops before the last slot, which holds the All tab, so that tab stays usable.
                for (int i = 0; i < buttonCount - 1; i++)
                {
                    buttons[i].Enabled = false;
                }
            }
        }

        protected void EnableMemoryButtons(Zenrovio.Hia.Audiology.Side side)
        {
            Control[] buttons = null;
            if (side == Zenrovio.Hia.Audiology.Side.Right)
            {
                buttons = m_rightMemoryButtons;
            }
            else if (side == Zenrovio.Hia.Audiology.Side.Left)
            {
                buttons = m_leftMemoryButtons;
            }
            if (buttons != null)
            {
                int buttonCount = buttons.Length;
                for (int i = 0; i < buttonCount - 1; i++)
                {
                    buttons[i].Enabled = true;
                }
            }
        }

        private void RightMemoryButton_MouseHover(object sender, EventArgs e)
        {
            if (sender is GraphicButton)
            {
                GraphicButton theButton = sender as GraphicButton;
                // Unhooked after the first hover, so the balloon opens once. The OwnerChanged
                // handler rehooks it when the balloon moves to another owner.
                theButton.MouseHover -= RightMemoryButton_MouseHover;
                // Only memory buttons, which carry an int tag, show balloons. The All tab's string
                // tag is skipped.
                if (theButton.Tag.GetType().Name == "Int32")
                {
                    // The index comes from the tag of the hovered button.
                    int memoryIndex = (int)theButton.Tag;
                    Control leftMemoryOwner = null;
                    // The matching left button is passed only when the left side has that index.
                    if ((m_leftMemoryButtons != null) && (m_leftMemoryButtons.Length > memoryIndex))
                    {
                        // For example, right index 1 with a left array of length 4 passes left
                        // button 1 as the second balloon owner.
                        leftMemoryOwner = m_leftMemoryButtons[memoryIndex];
                    }
                    // The balloons are shown for the current side with OnlyShowCurrentItem, using
                    // both instruments from the contexts.
                    m_memoryEnvironmentBalloonMediator.PresentBalloons(State.CurrentSide, Side.Right, memoryIndex, theButton, leftMemoryOwner, State.RightContext.Instrument, State.LeftContext.Instrument, PresentBalloonFlags.OnlyShowCurrentItem);
                }
            }
        }
        private void LeftMemoryButton_MouseHover(object sender, EventArgs e)
        {
            if (sender is GraphicButton)
            {
                GraphicButton theButton = sender as GraphicButton;
                theButton.MouseHover -= LeftMemoryButton_MouseHover;
                if (theButton.Tag.GetType().Name == "Int32")
                {
                    int memoryIndex = (int)theButton.Tag;
                    Control rightMemoryOwner = null;
                    if ((m_rightMemoryButtons != null) && (m_rightMemoryButtons.Length > memoryIndex))
                    {
                        rightMemoryOwner = m_rightMemoryButtons[memoryIndex];
                    }
                    m_memoryEnvironmentBalloonMediator.PresentBalloons(State.CurrentSide, Side.Left, memoryIndex, rightMemoryOwner, theButton, State.RightContext.Instrument, State.LeftContext.Instrument, PresentBalloonFlags.OnlyShowCurrentItem);
                }
            }
        }

        /// <summary>
        /// This fires when a balloon moves away from a button. That button gets its hover handler
        /// back so it can open a balloon again.
        /// </summary>
        private void MemoryEnvironmentBalloonMediator_RightBalloonOwnerChanged(object sender, BalloonOwnerChangedEventArgs e)
        {
            if (e.PreviousBalloonOwner != null)
            {
                e.PreviousBalloonOwner.MouseHover -= RightMemoryButton_MouseHover;
                // Removed, then added, so a button that was never unhooked does not end up with
                // two handlers.
                e.PreviousBalloonOwner.MouseHover += RightMemoryButton_MouseHover;
            }
        }
        private void MemoryEnvironmentBalloonMediator_LeftBalloonOwnerChanged(object sender, BalloonOwnerChangedEventArgs e)
        {
            if (e.PreviousBalloonOwner != null)
            {
                e.PreviousBalloonOwner.MouseHover -= LeftMemoryButton_MouseHover;
                e.PreviousBalloonOwner.MouseHover += LeftMemoryButton_MouseHover;
            }
        }

        /// <summary>
        /// These fields belong to each instance while the Apply button is static, so each instance
        /// tracks only the handler it attached.
        /// </summary>
        private bool _listeningToApplyRecommendationsButtonClick = false;
        private int _clickEventRefCount = 0;

        /// <summary>
        /// Attaches at most one handler at a time. Later calls are ignored until Remove is called.
        /// </summary>
        protected void AddApplyRecommendationsButtonClickEventHandler(EventHandler handler)
        {
            if (!_listeningToApplyRecommendationsButtonClick)
            {
                m_applyRecommendationsButton.Click += handler;
                _listeningToApplyRecommendationsButtonClick = true;
                _clickEventRefCount++;
            }
        }
        /// <summary>
        /// The flag is cleared even if nothing was attached, and removing a handler that is not
        /// attached changes nothing. The count never goes below zero.
        /// </summary>
        protected void RemoveApplyRecommendationsButtonClickEventHandler(EventHandler handler)
        {
            m_applyRecommendationsButton.Click -= handler;
            _listeningToApplyRecommendationsButtonClick = false;
            if (_clickEventRefCount - 1 >= 0)
            {
                _clickEventRefCount--;
            }
        }

        /// <summary>
        /// memoryType is left unchanged when the context is not valid.
        /// </summary>
        protected void GetMemoryType(ref Zenrovio.Hia.Audiology.Instrument.MemoryType memoryType, SideContext sideContext)
        {
            // For example, a valid context on index 2 sets memoryType to Communication.
            if (sideContext.IsValidContext)
            {
                memoryType = this.MemoryTypeForContext(sideContext);
            }
        }
        /// <summary>
        /// Index 0 to 3 maps to a fixed type. Any other index throws.
        /// </summary>
        protected virtual Zenrovio.Hia.Audiology.Instrument.MemoryType MemoryTypeForContext(IFittingContext fittingContext)
        {
            // The method is virtual so a subclass can map other indices or types.
            switch (fittingContext.CurrentMemoryIndex)
            {
                case 0:
                    return Zenrovio.Hia.Audiology.Instrument.MemoryType.GeneralPurpose;
                case 1:
                    return Zenrovio.Hia.Audiology.Instrument.MemoryType.Music;
                case 2:
                    return Zenrovio.Hia.Audiology.Instrument.MemoryType.Communication;
                case 3:
                    return Zenrovio.Hia.Audiology.Instrument.MemoryType.Noise;
                default:
                    throw new Exception("Unexpected Memory Type");
            }
        }

        /// <summary>
        /// reInitialize forces the header label text and colour to be written again on the next
        /// update.
        /// </summary>
        protected virtual void UpdateControls(Zenrovio.Hia.Audiology.Side side, UserControlDataLogBase userCtrl, bool reInitialize)
        {
            // A Binaural side resets neither flag, but it is still passed on below.
            if (reInitialize)
            {
                switch (side)
                {
                    case Zenrovio.Hia.Audiology.Side.Right:
                        this._rightSideCommonInfoDataInitialized = false;
                        break;
                    case Zenrovio.Hia.Audiology.Side.Left:
                        this._leftSideCommonInfoDataInitialized = false;
                        break;
                }
            }
            // This runs even when reInitialize is false, so the tooltip is refreshed on every
            // call.
            this.UpdateCommonInformation(side, userCtrl);
        }

        private bool _rightSideCommonInfoDataInitialized = false;
        private bool _leftSideCommonInfoDataInitialized = false;

        /// <summary>
        /// The tooltip is set on every call, but the header text and colour are set only once per
        /// initialization of each side. Sides other than Left and Right are ignored.
        /// </summary>
        private void UpdateCommonInformation(Zenrovio.Hia.Audiology.Side side, UserControl userCtrl)
        {
            if (userCtrl != null)
            {
                if ((userCtrl is UserControlDataLogBase)
                    && ((side == Side.Left) || (side == Side.Right)))
                {
                    // A value of true means the header was already written. The switch turns it
                    // false only on the first call for each side after an initialization.
                    bool labelTextUpdated = true;
                    switch (side)
                    {
                        case Zenrovio.Hia.Audiology.Side.Right:
                            if (!_rightSideCommonInfoDataInitialized)
                            {
                                labelTextUpdated = false;
                                _rightSideCommonInfoDataInitialized = true;
                            }
                            break;
                        case Zenrovio.Hia.Audiology.Side.Left:
                            if (!_leftSideCommonInfoDataInitialized)
                            {
                                labelTextUpdated = false;
                                _leftSideCommonInfoDataInitialized = true;
                            }
                            break;
                        default:
                            // No support
                            break;
                    }

                    ((UserControlDataLogBase)userCtrl).HeaderLabelToolTip = State.GetInstrumentToolTipHTML(side);

                    // Only controls that also implement IUserControlDataLogLabelsManagement get
                    // the side colour and the instrument name in their header.
                    if (!labelTextUpdated)
                    {
                        // text header
                        Color lightCol = System.Drawing.Color.Gray;
                        switch (side)
                        {
                            case Zenrovio.Hia.Audiology.Side.Right:
                                lightCol = ColorTheme.GetColor(ThemeColor.DataLogging_HeaderLabelForeColorRight);
                                break;
                            case Zenrovio.Hia.Audiology.Side.Left:
                                lightCol = ColorTheme.GetColor(ThemeColor.DataLogging_HeaderLabelForeColorLeft);
                                break;
                            default:
                                break;
                        }

                        if (userCtrl is IUserControlDataLogLabelsManagement)
                        {
                            ((IUserControlDataLogLabelsManagement)userCtrl).HeaderLabelColor = lightCol;
                            ((IUserControlDataLogLabelsManagement)userCtrl).HeaderLabelText = State.GetInstrumentName(side);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the directed controls table limited to sides that have a data log. A side without
        /// a log is removed and hidden, which assumes its layout control still exists.
        /// </summary>
        protected void RefreshDirectedControlsTable()
        {
            // The keys are the field names, and the Contains checks keep repeated calls from
            // adding duplicates.
            if (m_rightDataLog != null)
            {
                if (!this.DirectedControls.Contains("m_rightStatisticsLayout"))
                {
                    this.DirectedControls.Add("m_rightStatisticsLayout", m_rightStatisticsLayout);
                }
            }
            else
            {
                if (this.DirectedControls.Contains("m_rightStatisticsLayout"))
                {
                    this.DirectedControls.Remove("m_rightStatisticsLayout");
                }
                // For example, once the right log is gone, the right layout leaves the table and
                // is hidden, so it no longer appears on the screen.
                if (m_rightStatisticsLayout.Visible)
                {
                    m_rightStatisticsLayout.Visible = false;
                }
            }
            if (m_leftDataLog != null)
            {
                if (!this.DirectedControls.Contains("m_leftStatisticsLayout"))
                {
                    this.DirectedControls.Add("m_leftStatisticsLayout", m_leftStatisticsLayout);
                }
            }
            else
            {
                if (this.DirectedControls.Contains("m_leftStatisticsLayout"))
                {
                    this.DirectedControls.Remove("m_leftStatisticsLayout");
                }
                if (m_leftStatisticsLayout.Visible)
                {
                    m_leftStatisticsLayout.Visible = false;
                }
            }
        }

        public override bool IsFeatureAvailable(FittingFeatures feature)
        {
            switch (feature)
            {
                // Save As, printing and the link feature are turned off on this screen. Everything
                // else follows the base class.
                case FittingFeatures.DataLogging_SaveAs:
                    return false;               
                case FittingFeatures.iCal2NoahLink:
                case FittingFeatures.DataLogging_Print:
                    return false;
                default:
                    return base.IsFeatureAvailable(feature);
            }
        }
        #endregion
    }
}
