using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Globalization;

using Zenrovio.Shared.Controls.Widgets;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.MVC;

namespace Zenrovio.Inspire.Main.DataLogging
{
    /// <summary>
    /// Contains the description of the form of statistics check.
    /// </summary>
    public class DataLoggingSummaryViewFormDirector : DataLoggingFormDirectorBase
    {
        #region Constructors

        /// <summary>
        /// Constructs the a new instance of the <see cref="DataLoggingSummaryViewFormDirector"/> object
        /// </summary>
        public DataLoggingSummaryViewFormDirector(InspireFittingController controller)
            : base(controller, true)
        {
            // InitializeDirector is guarded by _Initialized, so running it here and again from the
            // base is harmless.
            InitializeDirector();
        }
        #endregion

        #region Properties

        #region Protected members

        /// <summary>
        /// Initializes the base members
        /// </summary>
        protected override void InitializeDirector()
        {
            if (!_Initialized)
            {
                //Standard initialization
                base.InitializeDirector();

                // Load slot status data
                CreateSummaryViewControls();

                // Hook memory listener
                HookMemoriesListeners();

                //If Right hearing aid is present, initialize the required collections.
                if (m_rightDataLog != null) GetVCAdjustment(Side.Right);

                //If Left hearing aid is present, initialize the required collections
                if (m_leftDataLog != null) GetVCAdjustment(Side.Left);

                // Set last, so a failure during setup lets a later call try again.
                _Initialized = true;
            }
        }

        /// <summary>
        /// A property which returns the VCAdjustment for the the hearing instrument on the right side
        /// </summary>
        /// <returns>
        /// IAdjustment object representing the VC adjustment of the hearing instrument on the right side.
        /// </returns>
        private IAdjustment RightVCAdjustment
        {
            get
            {
                if (m_rightDataLog != null && State.RightContext != null && State.RightContext.Instrument != null
                    && !m_rightVCAdjustmentInitialized)
                {
                    // Load VC status data
                    m_rightVCAdjustmentInitialized = true;

                    if (State.RightContext.Instrument.Definition.SupportsCircuitFeature(CircuitFeatures.VoiceControls))
                    {
                        // The handler subscribed here is removed in Dispose, which is why the
                        // adjustment is kept in a field.
                        m_rightVCAdjustment = this.InitializeVCCurrentSettingAdjustment(State.RightContext,
                            new AdjustmentPositionChangeAttemptedEventHandler(this.PhysicalVolumeControl_RightPositionChangeAttempted));
                    }
                }

                return m_rightVCAdjustment;
            }
        }

        /// <summary>
        /// A property which returns the VCAdjustment for the the hearing instrument on the left side
        /// </summary>
        /// <returns>
        /// IAdjustment object representing the VC adjustment of the hearing instrument on the left side.
        /// </returns>
        private IAdjustment LeftVCAdjustment
        {
            get
            {
                if (m_leftDataLog != null && State.LeftContext != null && State.LeftContext.Instrument != null
                    && !m_leftVCAdjustmentInitialized)
                {
                    // Load VC status data
                    m_leftVCAdjustmentInitialized = true;
                    if (State.LeftContext.Instrument.Definition.SupportsCircuitFeature(CircuitFeatures.VoiceControls))
                    {
                        m_leftVCAdjustment = this.InitializeVCCurrentSettingAdjustment(State.LeftContext,
                            new AdjustmentPositionChangeAttemptedEventHandler(this.PhysicalVolumeControl_LeftPositionChangeAttempted));
                    }
                }

                return m_leftVCAdjustment;
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Method to launch the event when the memory gets changed (Counseling Mode <-> Neutral Mode)
        /// </summary>
        /// <param name="side">Side of Memory gets changed</param>
        private void MemoryStateChanged(Side side)
        {
            switch (side)
            {
                case Side.Left:
                    MemoryModeChangedLeft();
                    break;
                case Side.Right:
                    MemoryModeChangedRight();
                    break;
                // A binaural change refreshes the right side first, then the left.
                case Side.Binaural:
                    MemoryModeChangedRight();
                    MemoryModeChangedLeft();
                    break;
                default:
                    // Only Left, Right and Binaural are expected. Any other value is rejected
                    // rather than silently ignored.
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "{0} side is not supported!", side));
            }
        }
        #endregion
        #endregion

        #region Members

        bool m_leftContainerShownAtLeastOnce = false;
        bool m_rightContainerShownAtLeastOnce = false;
        private bool m_rightVCAdjustmentInitialized = false;
        private IAdjustment m_rightVCAdjustment = null;

        private bool m_leftVCAdjustmentInitialized = false;
        private IAdjustment m_leftVCAdjustment = null;

        private bool m_areMemoriesBeingListenedFor = false;

        /// <summary>Memory type on left side.</summary>
        private MemoryType m_leftMemory = MemoryType.NotApplicable;
        /// <summary>Memory type on right side.</summary>
        private MemoryType m_rightMemory = MemoryType.NotApplicable;

        #endregion

        #region Public methods

        /// <summary>
        /// Show current Form based on CurrentMemoryType
        /// </summary>
        public override void Show()
        {
            //Hook memory mode changed event
            HookMemoriesListeners();

            // On a later show, the update is run as if the mode had changed to counseling. This
            // refreshes the controls and recommendations for the memory the context is in now.
            if (m_leftContainerShownAtLeastOnce || m_rightContainerShownAtLeastOnce)
            {
                if (null != m_rightDataLog)
                {
                    State_MemoryModeChanged(MemoryMode.Counseling, Side.Right);
                }
                if (null != m_leftDataLog)
                {
                    State_MemoryModeChanged(MemoryMode.Counseling, Side.Left);
                }
            }
            else
            {
                if (null != m_rightDataLog)
                {
                    m_rightContainerShownAtLeastOnce = true;
                    // On the first show, each present side starts in neutral mode. In neutral mode
                    // MemoryTypeForContext reports NotApplicable, so the summary covers all
                    // programs together.
                    State.RightContext.CurrentMemoryMode = MemoryMode.Neutral;
                }
                if (null != m_leftDataLog)
                {
                    m_leftContainerShownAtLeastOnce = true;
                    State.LeftContext.CurrentMemoryMode = MemoryMode.Neutral;
                }
            }

            //read memory related data and display form
            base.Show();

            // Save the memories viewed.
            GetMemoryType(ref m_rightMemory, State.RightContext);
            GetMemoryType(ref m_leftMemory, State.LeftContext);

            //Hook the recommendations related events.
            this.HookRecommendationsListeners();
            // Listeners are hooked before populating, so recommendation changes raised during
            // population already update the apply button.
            this.PopulateRecommendations();
        }

        /// <summary>
        /// Hide Form and Unhook the events
        /// </summary>
        public override void Hide()
        {
            // Marks both sides for full re-initialization, so the next show rebuilds the
            // statistics rather than reusing stale state.
            this.SetReInitialize(Side.Binaural, true);

            //Unhook the recommendations related events.
            this.UnHookRecommendationsListeners();
            //UnHook Memory changed event
            UnHookMemoriesListeners();
            //Hide current form
            base.Hide();
        }

        /// <summary>
        /// Hide current form and unhook all event handles.
        /// </summary>
        public override void HideCompletely()
        {
            //At form Disposed, all update is required to perform on next show.
            this.SetReInitialize(Side.Binaural, true);

            //Unhook the recommendations related events.
            this.UnHookRecommendationsListeners();
            //UnHook Memory changed event
            UnHookMemoriesListeners();
            //Hide current form
            base.HideCompletely();
        }

        /// <summary>
        /// Initialize the VC adjustment.
        /// </summary>
        /// <param name="currentContext">Current context for which VC adjustment should be initialized.</param>
        /// <param name="delagate">Method pointer to be added to PositionChangeAttempted event.</param>
        /// <returns>IAdjustment object representing current setting adjustment for VC.</returns>
        private IAdjustment InitializeVCCurrentSettingAdjustment(SideContext currentContext, AdjustmentPositionChangeAttemptedEventHandler delagate)
        {
            // The adjustment is looked up by this name. An instrument without it is expected to
            // fail here, so callers check the voice-controls feature first.
            IAdjustment currentSettingAdjustment = currentContext.Instrument.Adjustments["PhysicalVolumeControl"];
            // Every call adds another subscription. Callers go through the one-time flags so the
            // thermometer is not updated twice per change.
            currentSettingAdjustment.PositionChangeAttempted += delagate;

            return currentSettingAdjustment;
        }
        #endregion

        #region Protected members

        /// <summary>
        /// Returns the appropriate VC adjustment for the hearing instrument on the provided side.
        /// </summary>
        /// <param name="side">Side/Side(s) of which VC adjustment has to be returned.</param>
        /// <returns>IAdjustment object for the appropriate VC adjustment.</returns>
        private IAdjustment GetVCAdjustment(Side side)
        {
            if (Side.Right == side)
            {
                return RightVCAdjustment;
            }
            else if (Side.Left == side)
            {
                return LeftVCAdjustment;
            }

            throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "{0} side is not supported!", side));
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Sets up the GUI for the SummaryView data
        /// </summary>
        protected void CreateSummaryViewControls()
        {
            //Create summary
            ConstructRightStatisticsContainer();

            //Create summary
            ConstructLeftStatisticsContainer();

            //Refresh the list of controls which get directed controls on appropriate environment change event
            RefreshDirectedControlsTable();

            //Initialize recommendation list, which is a scrollable panel
            #region Right list panel

            if (m_rightDataLog != null)
            {
                m_rightRecommendationListPanel = new DoubleBufferedPanel();
                //List panel : To show recommendations
                m_rightRecommendationPanel.SuspendLayout();
                m_rightRecommendationListPanel.SuspendLayout();

                m_rightRecommendationListPanel.Name = "rightRecommendations";
                // The list panel sits 50 pixels below the recommendations header margin and is
                // inset from the container. Its anchors then let it grow with the container.
                m_rightRecommendationListPanel.Top = RecommendationsPanelTopMargin + 50;
                m_rightRecommendationListPanel.Left = 50;
                m_rightRecommendationListPanel.Width = m_rightRecommendationPanel.Width - 75;
                m_rightRecommendationListPanel.Height = m_rightRecommendationPanel.Height - 150;
                m_rightRecommendationListPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                // AutoScroll lets a long recommendation list scroll inside the fixed area.
                m_rightRecommendationListPanel.AutoScroll = true;
                m_rightRecommendationPanel.Controls.Add(m_rightRecommendationListPanel);

                //Add the control to the directed controls table for further access.
                DirectedControls.Add("m_rightRecommendationListPanel", m_rightRecommendationListPanel);

                m_rightRecommendationListPanel.ResumeLayout(false);
                m_rightRecommendationPanel.ResumeLayout(false);
            }

            #endregion

            #region Left list panel

            if (m_leftDataLog != null)
            {
                m_leftRecommendationListPanel = new DoubleBufferedPanel();
                //List panel : To show recommendations
                m_leftRecommendationListPanel.Name = "leftRecommendations";
                m_leftRecommendationListPanel.Top = RecommendationsPanelTopMargin + 50;
                m_leftRecommendationListPanel.Left = 50;
                m_leftRecommendationListPanel.Width = m_leftRecommendationPanel.Width - 75;
                m_leftRecommendationListPanel.Height = m_leftRecommendationPanel.Height - 150;
                m_leftRecommendationListPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                m_leftRecommendationListPanel.AutoScroll = true;
                m_leftRecommendationPanel.Controls.Add(m_leftRecommendationListPanel);

                //Add the control to the directed controls table for further access.
                DirectedControls.Add("m_leftRecommendationListPanel", m_leftRecommendationListPanel);
            }

            #endregion
        }

        private void ConstructRightStatisticsContainer()
        {
            // The layout control is created once and reused on every later call.
            if (m_rightStatisticsLayout == null)
            {
                m_rightStatisticsLayout = new UserControlDataLogSummaryStatistics();
                m_rightStatisticsLayout.SuspendLayout();

                m_rightStatisticsLayout.Dock = DockStyle.Fill;
                m_rightStatisticsLayout.Padding = new Padding(20, 10, 30, 5);
                m_rightStatisticsLayout.Name = "m_rightStatisticsLayout";
                m_rightStatisticsLayout.Side = Side.Right;
                m_rightStatisticsLayout.ResumeLayout(false);
            }

            // Prevents adding the same control twice when construction runs again.
            if (!m_rightStatisticsPanel.Controls.Contains(m_rightStatisticsLayout))
            {
                m_rightStatisticsPanel.SuspendLayout();
                m_rightStatisticsPanel.Controls.Add(m_rightStatisticsLayout);
                m_rightStatisticsPanel.ResumeLayout(false);
                m_rightStatisticsPanel.PerformLayout();
            }
        }

        private void ConstructLeftStatisticsContainer()
        {
            if (m_leftStatisticsLayout == null)
            {
                m_leftStatisticsLayout = new UserControlDataLogSummaryStatistics();
                m_leftStatisticsLayout.SuspendLayout();

                m_leftStatisticsLayout.Dock = DockStyle.Fill;
                m_leftStatisticsLayout.Padding = new Padding(20, 10, 30, 5);
                m_leftStatisticsLayout.Name = "m_leftStatisticsLayout";
                m_leftStatisticsLayout.Side = Side.Left;
                m_leftStatisticsLayout.ResumeLayout(false);
            }

            if (!m_leftStatisticsPanel.Controls.Contains(m_leftStatisticsLayout))
            {
                m_leftStatisticsPanel.SuspendLayout();
                m_leftStatisticsPanel.Controls.Add(m_leftStatisticsLayout);
                m_leftStatisticsPanel.ResumeLayout(false);
                m_leftStatisticsPanel.PerformLayout();
            }
        }

        private void UpdateThermometer(Side side)
        {
            // Find all the required details.
            IAdjustment vcAdjustment;
            IDataLogMemoryV1 dataLogMemory;
            SideContext fittingContext;
            UserControlDataLogSummaryStatistics statisticsLayout;

            if (Side.Right == side)
            {
                fittingContext = State.RightContext;
                statisticsLayout = (UserControlDataLogSummaryStatistics)m_rightStatisticsLayout;
                vcAdjustment = GetVCAdjustment(Side.Right);
                dataLogMemory = m_rightDataLog.GetDataLogMemory(MemoryTypeForContext(State.RightContext));
            }
            else if (Side.Left == side)
            {
                fittingContext = State.LeftContext;
                statisticsLayout = (UserControlDataLogSummaryStatistics)m_leftStatisticsLayout;
                vcAdjustment = GetVCAdjustment(Side.Left);
                dataLogMemory = m_leftDataLog.GetDataLogMemory(MemoryTypeForContext(State.LeftContext));
            }
            else
            {
                throw new ArgumentException("Side is not supported!");
            }

            if (statisticsLayout != null)
            {
                statisticsLayout.SuspendLayout();
                if (fittingContext != null && fittingContext.Instrument.UserControlManager.IsAnalogRotaryVolumeControlEnabled)
                {
                    statisticsLayout.IsVolumeControlSupported = true;
                    statisticsLayout.ScalesStyle = fittingContext.Instrument.Definition.AudiologyInstrumentConfig.ProductType;
                    if (vcAdjustment != null)
                    {
                        // The highest valid index on the scale is one less than the number of
                        // taper steps.
                        int maxValue = vcAdjustment.Taper.Count - 1;
                        statisticsLayout.VolumeControlMaxValue = maxValue;
                        // Convert this to index before passing it to statistics layout
                        statisticsLayout.VCProgrammedSettingValue = maxValue - vcAdjustment.Position;

                        if (dataLogMemory != null)
                        {
                            // Convert this to index before passing it to statistics layout
                            statisticsLayout.VCAvgSettingValue = dataLogMemory.IsVolumeControlPositionValid == true ? (dataLogMemory.VolumeControlPosition > -1 ? maxValue - dataLogMemory.VolumeControlPosition : dataLogMemory.VolumeControlPosition) : -1;
                        }
                    }
                }
                else
                {
                    statisticsLayout.IsVolumeControlSupported = false;
                    // -1 for both values means no volume-control markers are drawn when the analog
                    // rotary control is disabled or the context is missing.
                    statisticsLayout.VCAvgSettingValue = -1;
                    statisticsLayout.VCProgrammedSettingValue = -1;
                }

                statisticsLayout.ResumeLayout(false);
                statisticsLayout.PerformLayout();
            }
        }

        /// <summary>
        /// Updates the GUI for the SummaryView data
        /// </summary>
        private void UpdateControls(Side side)
        {
            UserControlDataLogSummaryStatistics statisticsLayout;
            IDataLogV1 dataLog;
            SideContext fittingContext;
            if (Side.Right == side)
            {
                statisticsLayout = m_rightStatisticsLayout as UserControlDataLogSummaryStatistics;
                dataLog = m_rightDataLog;
                fittingContext = State.RightContext;
            }
            else if (Side.Left == side)
            {
                statisticsLayout = m_leftStatisticsLayout as UserControlDataLogSummaryStatistics;
                dataLog = m_leftDataLog;
                fittingContext = State.LeftContext;
            }
            else
            {
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "{0} side is not supported!", side));
            }

            if (statisticsLayout != null)
            {
                // The base update runs first and gets the pending re-initialize flag, which is
                // cleared only at the end after the thermometer is updated.
                base.UpdateControls(side, statisticsLayout, GetReInitialize(side));
                statisticsLayout.SuspendLayout();
                if (fittingContext != null)
                {
                    #region Check enable controls

                    statisticsLayout.TooltipsEnabled = true;
                    statisticsLayout.MemoriesCount = fittingContext.MemoryCount;

                    if (dataLog.SufficientDataLogged())
                    {
                        // The bar graph and the selected bar only make sense when there is more
                        // than one program.
                        if (fittingContext.MemoryCount > 1)
                        {
                            statisticsLayout.SetSelectedBarGraphItem(MemoryTypeForContext(fittingContext));
                            statisticsLayout.SetBarGraphData(GetDataForBarGraphControl(side));
                        }

                        // Pie data is for the memory the context currently points to, which is
                        // NotApplicable in neutral mode.
                        statisticsLayout.UpdatePieGraphData(GetDataForPieChartControl(side, MemoryTypeForContext(fittingContext)));
                    }
                    else
                    {
                        // Without enough logged data, the graphs are cleared. The program
                        // selection is still kept in sync.
                        statisticsLayout.ResetBarGraphData();
                        if (fittingContext.MemoryCount > 1)
                        {
                            statisticsLayout.SetSelectedBarGraphItem(MemoryTypeForContext(fittingContext));
                        }

                        statisticsLayout.UpdatePieGraphData(null);
                    }

                    if (dataLog != null)
                    {
                        #region Update values

                        // Update battery average life
                        statisticsLayout.UpdateAverageBatteryLifeFullValue(dataLog);
                        statisticsLayout.UpdateAverageBatteryLifeRecentValue(dataLog);

                        // Update Average daily usage
                        statisticsLayout.UpdateAverageDailyUsageValue(dataLog);

                        // Update average input level
                        statisticsLayout.UpdateAverageInputLevelValue(Convert.ToInt32(Math.Round(dataLog.GetDataLogMemory(MemoryTypeForContext(fittingContext)).AverageInputLevel, MidpointRounding.AwayFromZero)));
                        #endregion
                    }

                    #endregion
                }
                else
                {
                    throw new NullReferenceException(string.Format(CultureInfo.InvariantCulture, "Current context for {0} side is null.", side));
                }

                statisticsLayout.ResumeLayout(false);
                statisticsLayout.PerformLayout();
                // The thermometer is updated after layout resumes, because it suspends and resumes
                // the same layout itself.
                this.UpdateThermometer(side);
                // Cleared only after a full successful update, so an exception above leaves the
                // side marked for re-initialization.
                SetReInitialize(side, false);
            }
            else
            {
                throw new NullReferenceException(string.Format(CultureInfo.InvariantCulture, "Statistics container for {0} side is null.", side));
            }
        }

        private void HookMemoriesListeners()
        {
            // The flag keeps repeated Show calls from subscribing the state events more than once,
            // which would run each update several times.
            if (!m_areMemoriesBeingListenedFor)
            {
                this.State.MemoryChanged += this.State_MemoryChanged;
                this.State.MemoryModeChanged += this.State_MemoryModeChanged;

                m_areMemoriesBeingListenedFor = true;
            }
        }

        private void UnHookMemoriesListeners()
        {
            // Unhooking only when hooked keeps Hide, HideCompletely and Dispose safe to call in
            // any order.
            if (m_areMemoriesBeingListenedFor)
            {
                this.State.MemoryChanged -= this.State_MemoryChanged;
                this.State.MemoryModeChanged -= this.State_MemoryModeChanged;

                m_areMemoriesBeingListenedFor = false;
            }
        }
        #endregion

        #region Events

        /// <summary>
        /// Event to hook Recommendations List changes event.
        /// </summary>
        private void HookRecommendationsListeners()
        {
            AddApplyRecommendationsButtonClickEventHandler(m_applyRecommendationsButton_Click);

            if (m_rightDataLog != null)
            {
                RightDataLogSideManager.RecommendationsManager.RecommendationsChanged += this.RecommendationsChanged_UpdateApplyButton;
            }
            if (m_leftDataLog != null)
            {
                LeftDataLogSideManager.RecommendationsManager.RecommendationsChanged += this.RecommendationsChanged_UpdateApplyButton;
            }
        }

        /// <summary>
        /// Event to UnHook Recommendations List changes event.
        /// </summary>
        private void UnHookRecommendationsListeners()
        {
            RemoveApplyRecommendationsButtonClickEventHandler(m_applyRecommendationsButton_Click);

            if (m_rightDataLog != null)
            {
                RightDataLogSideManager.RecommendationsManager.RecommendationsChanged -= this.RecommendationsChanged_UpdateApplyButton;
            }
            if (m_leftDataLog != null)
            {
                LeftDataLogSideManager.RecommendationsManager.RecommendationsChanged -= this.RecommendationsChanged_UpdateApplyButton;
            }
        }

        /// <summary>
        /// The event that occurs when the memory changes.
        /// </summary>
        /// <param name="memoryIndex"></param>
        /// <param name="side"></param>
        protected override void State_MemoryChanged(int memoryIndex, Hia.Audiology.Side side)
        {
            base.State_MemoryChanged(memoryIndex, side);
            MemoryStateChanged(side);
        }

        /// <summary>
        /// The event that occurs when the memory mode changes.
        /// </summary>
        /// <param name="memoryMode"></param>
        /// <param name="side"></param>
        protected override void State_MemoryModeChanged(MemoryMode memoryMode, Side side)
        {
            base.State_MemoryModeChanged(memoryMode, side);
            MemoryStateChanged(side);
        }

        /// <summary>
        /// Called when memory mode change event is fired.
        /// </summary>
        private void MemoryModeChangedRight()
        {
            // Skip if there is no right datalog.
            if (m_rightDataLog != null)
            {
                UpdateControls(Side.Right);

                // Controls are always refreshed, but the recommendation list is rebuilt only while
                // visible and only when the memory differs from the one last shown. The stored
                // memory is updated first so repeated events do not rebuild it again.
                if (IsShowing && m_rightMemory != MemoryTypeForContext(State.RightContext))
                {
                    // Regenerate recommendations only if the memory has been changed for binaural session
                    m_rightMemory = MemoryTypeForContext(State.RightContext);
                    PopulateRecommendationsList(Side.Right, RecommendationCategory.AllScreens, m_rightRecommendationListPanel);
                }
            }
        }

        /// <summary>
        /// Called when memory mode change event is fired.
        /// </summary>
        private void MemoryModeChangedLeft()
        {
            // Skip if there is no left datalog.
            if (m_leftDataLog != null)
            {
                UpdateControls(Side.Left);

                // Controls are always refreshed, but the recommendation list is rebuilt only while
                // visible and only when the memory differs from the one last shown. The stored
                // memory is updated first so repeated events do not rebuild it again.
                if (IsShowing && m_leftMemory != MemoryTypeForContext(State.LeftContext))
                {
                    // Regenerate recommendations only if the memory has been changed for binaural session
                    m_leftMemory = MemoryTypeForContext(State.LeftContext);
                    PopulateRecommendationsList(Side.Left, RecommendationCategory.AllScreens, m_leftRecommendationListPanel);
                }
            }
        }

        /// <summary>
        /// This method will be called when ever their is any change in the recommendation generation, so that the highlights as well as apply button can be fixed.
        /// </summary>
        /// <param name="sender">Object invoking this event.</param>
        /// <param name="e">Empty event argument.</param>
        protected void RecommendationsChanged_UpdateApplyButton(Object sender, EventArgs e)
        {
            // Synchronise the the list.
            if (m_rightDataLog != null) SynchronizeRecommendationList(m_rightRecommendationListPanel);
            // Each present side's list is synchronised before the apply button state is recomputed
            // from all categories.
            if (m_leftDataLog != null) SynchronizeRecommendationList(m_leftRecommendationListPanel);

            // Update the button status.
            m_applyRecommendationsButton.Enabled = ShouldApplyButtonBeEnabled(RecommendationCategory.AllScreens);
        }

        /// <summary>
        /// Handles changes in Recommendations
        /// </summary>
        protected override void RecommendationsChanged_Right(Object sender, EventArgs e)
        {
            PopulateRecommendationsList(Side.Right, RecommendationCategory.AllScreens, m_rightRecommendationListPanel);
        }

        /// <summary>
        /// Handles changes in Recommendations
        /// </summary>
        protected override void RecommendationsChanged_Left(Object sender, EventArgs e)
        {
            PopulateRecommendationsList(Side.Left, RecommendationCategory.AllScreens, m_leftRecommendationListPanel);
        }

        /// <summary>
        /// Handles changes in Environment
        /// </summary>
        protected override void EnvironmentChanged_Right(IMemory memory, MemoryEnvironment newEnvironment, MemoryEnvironment oldEnvironment)
        {
            PopulateRecommendationsList(Side.Right, RecommendationCategory.AllScreens, m_rightRecommendationListPanel);
        }

        /// <summary>
        /// Handles changes in Environment
        /// </summary>
        protected override void EnvironmentChanged_Left(IMemory memory, MemoryEnvironment newEnvironment, MemoryEnvironment oldEnvironment)
        {
            PopulateRecommendationsList(Side.Left, RecommendationCategory.AllScreens, m_leftRecommendationListPanel);
        }

        /// <summary>
        /// Handles the Click event of m_applyRecommendationsButton
        /// </summary>
        /// <param name="sender">The object that sent the message.</param>
        /// <param name="e">Evnt argumens.</param>
        protected void m_applyRecommendationsButton_Click(object sender, EventArgs e)
        {
            ApplyRecommendations(RecommendationCategory.AllScreens);
        }

        /// <summary>
        /// Event handler when position change attempt occurs
        /// </summary>
        /// <param name="sender">object invoking this event.</param>
        /// <param name="e">Event argument</param>
        private void PhysicalVolumeControl_RightPositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            this.UpdateThermometer(Side.Right);
        }

        /// <summary>
        /// Event handler when position change attempt occurs
        /// </summary>
        /// <param name="sender">object invoking this event.</param>
        /// <param name="e">Event argument</param>
        private void PhysicalVolumeControl_LeftPositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            this.UpdateThermometer(Side.Left);
        }
        #endregion

        #region Dispose methods

        /// <summary>
        /// Dispose the form and unhook all related events
        /// </summary>
        public override void Dispose()
        {
            UnHookMemoriesListeners();

            // Only adjustments that were created have a handler to remove.
            if (m_rightVCAdjustment != null)
            {
                m_rightVCAdjustment.PositionChangeAttempted -= this.PhysicalVolumeControl_RightPositionChangeAttempted;
            }

            if (m_leftVCAdjustment != null)
            {
                m_leftVCAdjustment.PositionChangeAttempted -= this.PhysicalVolumeControl_LeftPositionChangeAttempted;
            }

            // The base is disposed last, after this class's subscriptions are removed.
            base.Dispose();
        }
        #endregion

        /// <summary>
        /// Populate user control with recommended values for controls.
        /// </summary>
        private void PopulateRecommendations()
        {
            // Update values
            if (m_rightDataLog != null)
            {
                PopulateRecommendationsList(Side.Right, RecommendationCategory.AllScreens, m_rightRecommendationListPanel);
            }

            if (m_leftDataLog != null)
            {
                PopulateRecommendationsList(Side.Left, RecommendationCategory.AllScreens, m_leftRecommendationListPanel);
            }
        }

        /// <summary>
        /// Returns the memory type for FittingContext.
        /// </summary>
        /// <param name="fittingContext">Fitting context for which memory type is needed.</param>
        /// <returns>Currently selected memory type.</returns>
        protected override MemoryType MemoryTypeForContext(IFittingContext fittingContext)
        {
            // In neutral mode, data is taken for NotApplicable rather than for a single program.
            if (fittingContext.CurrentMemoryMode == MemoryMode.Neutral)
            {
                return MemoryType.NotApplicable;
            }

            return base.MemoryTypeForContext(fittingContext);
        }

        /// <summary>
        /// Acquires the pie chart control data. 
        /// </summary>
        /// <param name="side">Object which identifies define right or left side.</param>
        /// <param name="memoryType">Memory for which data is to be acquired.</param>
        /// <returns>An array of the percentages for each listening conditions.</returns>
        private double[] GetDataForPieChartControl(Side side, MemoryType memoryType)
        {
            // Stays null when all three levels round to 0, which tells the statistics layout to
            // show no pie.
            double[] pieData = null;

            IDataLogMemoryV1 dataLogMemory;
            if (side == Side.Right)
            {
                dataLogMemory = m_rightDataLog.GetDataLogMemory(memoryType);
            }
            else
            {
                dataLogMemory = m_leftDataLog.GetDataLogMemory(memoryType);
            }

            // Each input-level share is a fraction of logged time, turned into a whole percent
            // with half away from zero rounding. For example, 0.296 gives 30.
            int softPercentage = Convert.ToInt32(Math.Round(dataLogMemory.InputLevelPercentage[DisplayInputLevel.Soft] * 100, MidpointRounding.AwayFromZero));
            int averagePercentage = Convert.ToInt32(Math.Round(dataLogMemory.InputLevelPercentage[DisplayInputLevel.Average] * 100, MidpointRounding.AwayFromZero));
            int loudPercentage = Convert.ToInt32(Math.Round(dataLogMemory.InputLevelPercentage[DisplayInputLevel.Loud] * 100, MidpointRounding.AwayFromZero));

            // The pie chart is shown only when at least one of quiet, average and loud has observed time.
            if ((((softPercentage != 0) || (averagePercentage != 0)) || (loudPercentage != 0)))
            {
                pieData = new double[3];
                // Unobserved time is added to loud, or to average when no loud time was observed.
                int remainder = 100 - softPercentage - averagePercentage - loudPercentage;
                if (loudPercentage > 0)
                {
                    // For example, 30/50/19 leaves a remainder of 1, so loud becomes 20. The
                    // remainder can also be negative when rounding overshoots, such as 34/34/33,
                    // which gives -1 and turns loud into 32.
                    loudPercentage += remainder;
                }
                else
                {
                    averagePercentage += remainder;
                }

                pieData[0] = softPercentage;
                pieData[1] = averagePercentage;
                pieData[2] = loudPercentage;
            }

            return pieData;
        }

        private int[] GetDataForBarGraphControl(Side side)
        {
            bool hideBarGraph = false;

            int memoryNumber;
            IDataLogV1 dataLog;
            if (side == Side.Right)
            {
                memoryNumber = State.RightContext.MemoryCount;
                dataLog = m_rightDataLog;    
            }
            else 
            {
                memoryNumber = State.LeftContext.MemoryCount;
                dataLog = m_leftDataLog;
            }

            int[] memoryUsage = new int[memoryNumber];
            int testSum = 0;
            MemoryType memType = MemoryType.Memory1;
            // One entry per program in the context, in program order. The bar graph shows the
            // share of logged time spent in each program.
            for (int i = 0; i < memoryNumber; i++)
            {
                double percent = dataLog.MemoryPercentage[memType];
                // The fraction is scaled to a whole percent and rounded half away from zero, so
                // 0.125 becomes 13 rather than 12.
                memoryUsage[i] = Convert.ToInt16(Math.Round(percent * 100, MidpointRounding.AwayFromZero));
                testSum += memoryUsage[i];
                // Relies on MemoryType values for programs being consecutive from Memory1, so
                // incrementing steps to the next program in the same order as the array index.
                memType++;
            }

            if (testSum != 100 && testSum != 0)
            {
                int max = 0;
                int index = -1;
                for (int i = 0; i < memoryNumber; i++)
                {
                    if (memoryUsage[i] > max)
                    {
                        max = memoryUsage[i];
                        index = i;
                    }
                }
                // Rounding can leave the total a few points off 100. The difference goes to the
                // most-used program, so the bars still sum to 100. For example, 33.4/33.3/33.3
                // rounds to 33/33/33 (sum 99), and the first 33 becomes 34. The strict > means
                // that on a tie the lowest program index takes the correction. testSum is nonzero
                // here, so at least one entry is positive and index is never -1.
                memoryUsage[index] += 100 - testSum;
                // Data returned will only be null in case all values are zero.
            }
            else
            {
                // A zero total means nothing was logged, and the bar graph is hidden by returning
                // null. An exact 100 needs no correction.
                hideBarGraph = testSum == 0;
            }

            return hideBarGraph ? null : memoryUsage;
        }
    }
}
