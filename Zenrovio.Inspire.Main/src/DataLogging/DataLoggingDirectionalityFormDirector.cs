/*
 * Runs the directionality page of the data logging screen for each ear. For each side it builds a
 * statistics control and a recommendations list panel, fills them from that side's data log and
 * from the directionality adjustment of the current memory, and keeps them current as the memory,
 * memory mode, adjustment position or recommendations change. Construction calls
 * InitializeDirector, which builds the controls, subscribes to memory events and captures each
 * memory's directionality adjustment. Show forces the first memory mode, subscribes again,
 * refreshes both sides, records the memory type of each side and wires the recommendation events.
 * Hide and HideCompletely mark both sides for re-initialization and drop those subscriptions.
 */
namespace Zenrovio.Inspire.Main.DataLogging
{
    using System;
    using System.Globalization;
    using System.Windows.Forms;

    using Zenrovio.Inspire.Framework.MVC;
    using Zenrovio.Hia.Audiology.Instrument;
    using Zenrovio.Hia.Audiology;
    using Zenrovio.Inspire.Framework.GlobalResources;
    using Zenrovio.Shared.Controls.Widgets;

    /// <summary>
    /// Right and left state is kept in paired fields. Most per-side methods pick their pair with a
    /// Side switch that throws on any other value, while the two chart data builders treat every
    /// value other than Side.Right as left.
    /// </summary>
    public class DataLoggingDirectionalityFormDirector : DataLoggingFormDirectorBase
    {
        // This is used to keep track of the last memory in which a context was observed being in
        private MemoryType m_rightMemory;
        /// <summary>
        /// Left counterpart of the field above. Both are first set in Show and then compared with
        /// the context's current memory type in MemoryModeChangedRight and MemoryModeChangedLeft,
        /// so that a side's recommendation list is rebuilt only when that type has moved.
        /// </summary>
        private MemoryType m_leftMemory;

        /// <summary>
        /// Holds one entry per instrument memory, each being that memory's "Directionality"
        /// adjustment, in the order Memories enumerates them. UpdateControls indexes it by the
        /// context's CurrentMemoryIndex. It stays null until the RightDirectionalityAdjustment
        /// getter manages to build it.
        /// </summary>
        private IAdjustment[] m_rightDirectionalityAdjustment;

        /// <summary>
        /// Left copy of the array above, built by LeftDirectionalityAdjustment. Dispose walks it to
        /// detach the PositionChangeAttempted handler from each non-null entry.
        /// </summary>
        private IAdjustment[] m_leftDirectionalityAdjustment;

        /// <summary>
        /// Set before the array is filled, and nothing here clears it, so each side's array is
        /// built and subscribed at most once per director. Without it, repeated getter calls could
        /// attach the position handler more than once.
        /// </summary>
        private bool m_rightAdjustmentsInitialized;
        private bool m_leftAdjustmentsInitialized;
        // Reset to false when hide is called
        private bool m_areMemoriesBeingListenedFor;

        /// <summary>
        /// Initializes a new instance of the DataLoggingDirectionalityFormDirector class.
        /// </summary>
        /// <param name="controller">The controller that will manage this object</param>
        public DataLoggingDirectionalityFormDirector(InspireFittingController controller)
            : base(controller, false)
        {
            // The _Initialized guard inside InitializeDirector makes any later call do nothing.
            this.InitializeDirector();
        }

        #region Public Method Overrides
        /// <summary>
        /// Perform the startup initialization required by this object.
        /// </summary>
        protected override void InitializeDirector()
        {
            if (!this._Initialized)
            {
                // Base initialization runs first, because the steps below read base members such
                // as the data logs, the statistics and recommendation panels and DirectedControls.
                base.InitializeDirector();

                this.CreateDirectionalityControls();

                // This sets m_areMemoriesBeingListenedFor, so the HookMemoriesListeners call in
                // the first Show adds no second subscription.
                this.HookMemoriesListeners();

                // we want to initialize m_adjustment since the position was probably changed before this
                // class initialized
                if (this.m_rightDataLog != null)
                {
                    // The returned array is thrown away. The call is made for the side effect of
                    // the property getter, which builds the array and subscribes to
                    // PositionChangeAttempted on every memory's adjustment.
                    this.GetDirectionalityAdjustment(Side.Right);
                }

                if (this.m_leftDataLog != null)
                {
                    this.GetDirectionalityAdjustment(Side.Left);
                }

                // Marked only after every step has run. An exception above leaves the director
                // uninitialized, so a later call retries.
                this._Initialized = true;
            }
        }

        /// <summary>
        /// Show the object.
        /// </summary>
        public override void Show()
        {
            // Show always starts from the first memory mode. The comparison avoids assigning the
            // property when it already holds MemoryMode.First.
            if (this.State.CurrentMemoryMode != MemoryMode.First)
            {
                this.State.CurrentMemoryMode = MemoryMode.First;
            }

            // Hide and HideCompletely unsubscribe, so each Show has to subscribe again. The flag
            // inside makes this a no-op when the subscription is still in place.
            this.HookMemoriesListeners();

            if (this.m_rightDataLog != null)
            {
                // The handler is called directly so that the side's statistics control is
                // refreshed on every Show, whether or not the mode assignment above raised an
                // event.
                this.State_MemoryModeChanged(MemoryMode.First, Side.Right);
            }

            if (this.m_leftDataLog != null)
            {
                this.State_MemoryModeChanged(MemoryMode.First, Side.Left);
            }

            base.Show();

            // Records the memory type of each side once the page is showing.
            // MemoryModeChangedRight and MemoryModeChangedLeft then repopulate recommendations
            // only when the type differs from this baseline. The ref argument lets GetMemoryType
            // write straight into the field.
            this.GetMemoryType(ref this.m_rightMemory, this.State.RightContext);
            this.GetMemoryType(ref this.m_leftMemory, this.State.LeftContext);

            // Recommendation subscriptions live only while the page is shown. Hide and
            // HideCompletely remove them.
            this.HookRecommendationsListeners();

            this.PopulateRecommendations();
        }

        /// <summary>
        /// Hide the object.
        /// </summary>
        public override void Hide()
        {
            // Flags both sides so that the next UpdateControls passes true to the base update.
            // UpdateControls clears the flag per side once an update completes.
            this.SetReInitialize(Side.Both, true);

            this.UnHookRecommendationsListeners();

            this.UnHookMemoriesListeners();

            base.Hide();
        }

        /// <summary>
        /// Completely hide the data logging screen.
        /// </summary>
        public override void HideCompletely()
        {
            // The same teardown as Hide, except that the base call is HideCompletely.
            this.SetReInitialize(Side.Both, true);

            this.UnHookRecommendationsListeners();

            this.UnHookMemoriesListeners();

            base.HideCompletely();
        }
        #endregion

        #region Private Properties

        /// <summary>
        /// Builds the array lazily and once. This happens only when a right data log, context and
        /// instrument exist, memory 0 has a "Directionality" adjustment, and nothing has been built
        /// yet. Until then the getter returns null, and the build is retried on the next access.
        /// For example, an instrument with 4 memories gives an array of length 4, with one position
        /// handler attached to each entry.
        /// </summary>
        private IAdjustment[] RightDirectionalityAdjustment
        {
            get
            {
                if (this.m_rightDataLog != null
                    && this.State.RightContext != null
                    && this.State.RightContext.Instrument != null
                    && this.State.RightContext.Instrument.GetMemory(0).Adjustments["Directionality"] != null
                    && !this.m_rightAdjustmentsInitialized
                    && this.m_rightDirectionalityAdjustment == null)
                {
                    // Set before the loop runs, so even an exception part way through prevents a
                    // second build and a second round of subscriptions.
                    this.m_rightAdjustmentsInitialized = true;
                    this.m_rightDirectionalityAdjustment = new IAdjustment[this.State.RightContext.Instrument.Memories.Count];

                    var count = 0;
                    foreach (var memory in this.State.RightContext.Instrument.Memories)
                    {
                        // Each entry is looked up by the memory's own MemoryIndex but stored at
                        // the running position count.
                        var index = memory.MemoryIndex;
                        this.m_rightDirectionalityAdjustment[count] = this.State.RightContext.Instrument.GetMemory(index).Adjustments["Directionality"];
                        this.m_rightDirectionalityAdjustment[count].PositionChangeAttempted += this.DataLoggingDirectionalityFormDirector_RightPositionChangeAttempted;
                        count++;
                    }
                }

                return this.m_rightDirectionalityAdjustment;
            }
        }

        /// <summary>
        /// Mirror of RightDirectionalityAdjustment for the left instrument. Its entries feed the
        /// left position handler.
        /// </summary>
        private IAdjustment[] LeftDirectionalityAdjustment
        {
            get
            {
                if (this.m_leftDataLog != null
                    && this.State.LeftContext != null
                    && this.State.LeftContext.Instrument != null
                    && this.State.LeftContext.Instrument.GetMemory(0).Adjustments["Directionality"] != null
                    && !this.m_leftAdjustmentsInitialized
                    && this.m_leftDirectionalityAdjustment == null)
                {
                    this.m_leftAdjustmentsInitialized = true;
                    this.m_leftDirectionalityAdjustment = new IAdjustment[this.State.LeftContext.Instrument.Memories.Count];

                    var count = 0;
                    foreach (var memory in this.State.LeftContext.Instrument.Memories)
                    {
                        var index = memory.MemoryIndex;
                        this.m_leftDirectionalityAdjustment[count] = this.State.LeftContext.Instrument.GetMemory(index).Adjustments["Directionality"];
                        this.m_leftDirectionalityAdjustment[count].PositionChangeAttempted += this.DataLoggingDirectionalityFormDirector_LeftPositionChangeAttempted;
                        count++;
                    }
                }

                return this.m_leftDirectionalityAdjustment;
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Routes to the side's lazy property, so any caller also triggers the one-time build.
        /// Side.Both and any other value throw ArgumentException.
        /// </summary>
        private IAdjustment[] GetDirectionalityAdjustment(Side side)
        {
            switch (side)
            {
                case Side.Right:
                    return this.RightDirectionalityAdjustment;
                case Side.Left:
                    return this.LeftDirectionalityAdjustment;
                default:
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "{0} side is not supported!", side));
            }
        }

        /// <summary>
        /// Create the statistics control for the right side and add it to its container.
        /// The statistics control is created only if it does not already exist
        /// </summary>
        private void ConstructRightStatisticsContainer()
        {
            // Create the right panel for the form widget to go on.
            if (this.m_rightStatisticsLayout == null)
            {
                // The control is created only once. Later calls reuse it and only re-add it to the
                // panel if it has been removed. Padding is left 20, top 10, right 30, bottom 5.
                this.m_rightStatisticsLayout = new UserControlDataLogDirectionality();
                this.m_rightStatisticsLayout.SuspendLayout();

                this.m_rightStatisticsLayout.Dock = DockStyle.Fill;
                this.m_rightStatisticsLayout.Padding = new System.Windows.Forms.Padding(20, 10, 30, 5);
                this.m_rightStatisticsLayout.Name = "m_rightStatisticsLayout";
                this.m_rightStatisticsLayout.Side = Side.Right;

                this.m_rightStatisticsLayout.ResumeLayout(false);
            }

            // The Contains check stops the same control from being added twice when this method
            // runs again. The layout is suspended around the add and then performed once.
            if (!m_rightStatisticsPanel.Controls.Contains(this.m_rightStatisticsLayout))
            {
                m_rightStatisticsPanel.SuspendLayout();
                m_rightStatisticsPanel.Controls.Add(this.m_rightStatisticsLayout);
                m_rightStatisticsPanel.ResumeLayout(false);
                m_rightStatisticsPanel.PerformLayout();
            }
        }

        /// <summary>
        /// Create the statistics control for the left side and add it to its container.
        /// The statistics control is created only if it does not already exist
        /// </summary>
        private void ConstructLeftStatisticsContainer()
        {
            // Create the left panel for the form widget to go on.
            if (this.m_leftStatisticsLayout == null)
            {
                // Left copy of the right construction, with the same padding and docking and Side
                // set to Left.
                this.m_leftStatisticsLayout = new UserControlDataLogDirectionality();
                this.m_leftStatisticsLayout.SuspendLayout();

                this.m_leftStatisticsLayout.Dock = DockStyle.Fill;
                this.m_leftStatisticsLayout.Padding = new System.Windows.Forms.Padding(20, 10, 30, 5);
                this.m_leftStatisticsLayout.Name = "m_leftStatisticsLayout";
                this.m_leftStatisticsLayout.Side = Side.Left;

                this.m_leftStatisticsLayout.ResumeLayout(false);
            }

            if (!m_leftStatisticsPanel.Controls.Contains(this.m_leftStatisticsLayout))
            {
                m_leftStatisticsPanel.SuspendLayout();
                m_leftStatisticsPanel.Controls.Add(this.m_leftStatisticsLayout);
                m_leftStatisticsPanel.ResumeLayout(false);
                m_leftStatisticsPanel.PerformLayout();
            }
        }

        /// <summary>
        /// Construct the panels containing the panels and buttons for the data logging 
        /// directionality controls container.
        /// </summary>
        protected void CreateDirectionalityControls()
        {
            this.ConstructRightStatisticsContainer();
            this.ConstructLeftStatisticsContainer();

            this.RefreshDirectedControlsTable();

            // A recommendations list panel is built only for a side that has a data log. For
            // example, a 600 by 500 parent gives a list panel 525 wide and 350 tall, placed at
            // left 50 and top RecommendationsPanelTopMargin + 50. The anchors on all four edges
            // let it resize with the parent, and AutoScroll handles long lists.
            if (this.m_rightDataLog != null)
            {
                this.m_rightRecommendationListPanel = new DoubleBufferedPanel();
                this.m_rightRecommendationListPanel.Name = "rightRecommendations";
                this.m_rightRecommendationListPanel.Top = RecommendationsPanelTopMargin + 50;
                this.m_rightRecommendationListPanel.Left = 50;
                this.m_rightRecommendationListPanel.Width = m_rightRecommendationPanel.Width - 75;
                this.m_rightRecommendationListPanel.Height = m_rightRecommendationPanel.Height - 150;
                this.m_rightRecommendationListPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                this.m_rightRecommendationListPanel.AutoScroll = true;

                m_rightRecommendationPanel.Controls.Add(this.m_rightRecommendationListPanel);
                // Registering the panel under this key puts it in DirectedControls. The method is
                // reached only from inside the _Initialized guard, so this runs once.
                this.DirectedControls.Add("m_rightRecommendationListPanel", this.m_rightRecommendationListPanel);
            }

            if (this.m_leftDataLog != null)
            {
                this.m_leftRecommendationListPanel = new DoubleBufferedPanel();
                this.m_leftRecommendationListPanel.Name = "leftRecommendations";
                this.m_leftRecommendationListPanel.Top = RecommendationsPanelTopMargin + 50;
                this.m_leftRecommendationListPanel.Left = 50;
                this.m_leftRecommendationListPanel.Width = m_leftRecommendationPanel.Width - 75;
                this.m_leftRecommendationListPanel.Height = m_leftRecommendationPanel.Height - 150;
                this.m_leftRecommendationListPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                this.m_leftRecommendationListPanel.AutoScroll = true;

                m_leftRecommendationPanel.Controls.Add(this.m_leftRecommendationListPanel);
                this.DirectedControls.Add("m_leftRecommendationListPanel", this.m_leftRecommendationListPanel);
            }
        }

        /// <summary>
        /// Refreshes one side's statistics control. It runs the base update with the side's
        /// reinitialize flag, then sets the input level pie data, the support flag, the current
        /// setting text, the directionality chart and its description, and the rounded average
        /// input level. A missing control or context throws, and the reinitialize flag is cleared
        /// only after a full update.
        /// </summary>
        private void UpdateControls(Side side)
        {
            UserControlDataLogDirectionality statisticsLayout;
            IFittingContext context;
            IDataLogV1 dataLog;

            // Fetched before the side switch, so the first update can itself build the adjustment
            // array.
            var directionalityAdjustment = this.GetDirectionalityAdjustment(side);

            switch (side)
            {
                case Side.Right:
                    // The as cast yields null when the stored control is not a
                    // UserControlDataLogDirectionality. That case then ends in the exception in
                    // the final else branch.
                    statisticsLayout = this.m_rightStatisticsLayout as UserControlDataLogDirectionality;
                    dataLog = this.m_rightDataLog;
                    context = this.State.RightContext;
                    break;
                case Side.Left:
                    statisticsLayout = this.m_leftStatisticsLayout as UserControlDataLogDirectionality;
                    dataLog = this.m_leftDataLog;
                    context = this.State.LeftContext;
                    break;
                default:
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "{0} side is not supported!", side));
            }

            if (statisticsLayout != null)
            {
                base.UpdateControls(side, statisticsLayout, this.GetReInitialize(side));
                
                statisticsLayout.SuspendLayout();

                if (context != null)
                {
                    statisticsLayout.TooltipsEnabled = true;
                    // The pie data is null when the soft, average and loud shares all round to 0%.
                    statisticsLayout.UpdatePieGraphData(this.GetDataForPieChartControl(side, this.MemoryTypeForContext(context)));

                    // When the side manager reports no directional data log support, the current
                    // setting falls back to the translated Unknown string.
                    statisticsLayout.DirectionalitySupported = this.GetDataLogSideManager(side).IsDirectionalDataLogSupported;

                    if (this.GetDataLogSideManager(side).IsDirectionalDataLogSupported)
                    {
                        if (directionalityAdjustment != null)
                        {
                            // The adjustment is picked by the context's current memory index. With
                            // CurrentMemoryIndex 2, entry 2 of the array supplies the text.
                            statisticsLayout.UpdateCurrentSettingValue(directionalityAdjustment[context.CurrentMemoryIndex].PerformanceString);

                            var currentAdjustment = directionalityAdjustment[context.CurrentMemoryIndex];
                            // Only position 1 counts as directional for the chart. Position 0 or 2
                            // gives false.
                            var adjustmentSetToDirectional = currentAdjustment != null ? 1 == currentAdjustment.Position : false;
                            statisticsLayout.UpdateDirectionalityChartData(this.GetDataForDirectionalityChartControl(side, adjustmentSetToDirectional));

                            var directionalityDescription = string.Empty;
                            // Positions 0, 1 and 2 map to the omnidirectional, full and adaptive
                            // description strings. Any other position leaves an empty description.
                            switch (currentAdjustment.Position)
                            {
                                case 0:
                                    directionalityDescription = UITranslator.GetString(InspireStringEnums.InspireStringKeys.DirectionalityDescriptionOmnidirectional);
                                    break;
                                case 1:
                                    directionalityDescription = UITranslator.GetString(InspireStringEnums.InspireStringKeys.DirectionalityDescriptionFull);
                                    break;
                                case 2:
                                    directionalityDescription = UITranslator.GetString(InspireStringEnums.InspireStringKeys.DirectionalityDescriptionAdaptive);
                                    break;
                                default:
                                    directionalityDescription = string.Empty;
                                    break;
                            }
                            // The translated text receives the 1-based memory number, so memory
                            // index 0 is shown as 1.
                            directionalityDescription = string.Format(CultureInfo.CurrentCulture, directionalityDescription, context.CurrentMemoryIndex + 1);

                            statisticsLayout.UpdateDirectionalityChartDescription(directionalityDescription);
                        }
                        else
                        {
                            // Reached when the adjustment array has not been built, for example
                            // because memory 0 has no "Directionality" adjustment.
                            statisticsLayout.UpdateCurrentSettingValue(AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Unknown));
                        }
                    }
                    else
                    {
                        statisticsLayout.UpdateCurrentSettingValue(AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Unknown));
                    }
                    
                    if (dataLog != null)
                    {
                        // The average input level is rounded to the nearest whole number, with
                        // halves away from zero, so 64.5 becomes 65 and 64.4 becomes 64.
                        statisticsLayout.UpdateAverageInputLevelValue(Convert.ToInt32(Math.Round(dataLog.GetDataLogMemory(this.MemoryTypeForContext(context)).AverageInputLevel, MidpointRounding.AwayFromZero)));
                    }
                }
                else
                {
                    // A null context aborts the update after the base update has already run. The
                    // reinitialize flag stays set, so the next attempt repeats the full base
                    // update.
                    throw new NullReferenceException(string.Format(CultureInfo.InvariantCulture, "Current context for {0} side is null.", side));
                }

                statisticsLayout.ResumeLayout(false);
                statisticsLayout.PerformLayout();

                // Cleared only here, after a complete update, so a failed update keeps the full
                // base refresh pending.
                this.SetReInitialize(side, false);
            }
            else
            {
                throw new NullReferenceException(string.Format(CultureInfo.InvariantCulture, "Statistics container for {0} side is null.", side));
            }
        }

        /// <summary>
        /// Adapts the adjustment event to PositionChangeAttempted with the right context and
        /// layout. A sender that is not an IMemoryAdjustment becomes null there and is ignored.
        /// </summary>
        private void DataLoggingDirectionalityFormDirector_RightPositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            this.PositionChangeAttempted(sender as IMemoryAdjustment, this.State.RightContext, this.m_rightStatisticsLayout, Side.Right);
        }

        /// <summary>
        /// Left counterpart of the handler above, using the left context and layout.
        /// </summary>
        private void DataLoggingDirectionalityFormDirector_LeftPositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            this.PositionChangeAttempted(sender as IMemoryAdjustment, this.State.LeftContext, this.m_leftStatisticsLayout, Side.Left);
        }

        /// <summary>
        /// Refreshes the side only when the changed adjustment belongs to the memory now selected
        /// on that side. For example, with memory 2 current, a change to memory 0's adjustment is
        /// ignored. Null arguments or an adjustment with no parent memory are ignored as well.
        /// </summary>
        private void PositionChangeAttempted(IMemoryAdjustment adjustment, IFittingContext context, UserControlDataLogBase userControl, Side side)
        {
            if (   adjustment != null
                && adjustment.ParentMemory != null
                && context != null
                && userControl != null
                && adjustment.ParentMemory.MemoryIndex == context.CurrentMemoryIndex)
            {
                this.UpdateControls(side);
            }
        }

        /// <summary>
        /// The flag keeps the subscription single. A second subscription would run both memory
        /// handlers twice for each event.
        /// </summary>
        private void HookMemoriesListeners()
        {
            if (!this.m_areMemoriesBeingListenedFor)
            {
                this.State.MemoryChanged += this.State_MemoryChanged;
                this.State.MemoryModeChanged += this.State_MemoryModeChanged;

                this.m_areMemoriesBeingListenedFor = true;
            }
        }

        /// <summary>
        /// Removes the handlers only when they are attached and resets the flag, so a later Show
        /// can hook them again.
        /// </summary>
        private void UnHookMemoriesListeners()
        {
            if (this.m_areMemoriesBeingListenedFor)
            {
                this.State.MemoryChanged -= this.State_MemoryChanged;
                this.State.MemoryModeChanged -= this.State_MemoryModeChanged;

                this.m_areMemoriesBeingListenedFor = false;
            }
        }

        /// <summary>
        /// The apply button handler and the recommendation change events of both sides are wired
        /// here, and both sides feed the same UpdateApplyButton handler.
        /// </summary>
        private void HookRecommendationsListeners()
        {
            this.AddApplyRecommendationsButtonClickEventHandler(this.m_applyRecommendationsButton_Click);

            if (this.m_rightDataLog != null)
            {
                RightDataLogSideManager.RecommendationsManager.RecommendationsChanged += this.RecommendationsChanged_UpdateApplyButton;
            }

            if (this.m_leftDataLog != null)
            {
                LeftDataLogSideManager.RecommendationsManager.RecommendationsChanged += this.RecommendationsChanged_UpdateApplyButton;
            }
        }

        /// <summary>
        /// Removal mirrors HookRecommendationsListeners, side for side. The data log checks match
        /// those used when subscribing.
        /// </summary>
        private void UnHookRecommendationsListeners()
        {
            this.RemoveApplyRecommendationsButtonClickEventHandler(this.m_applyRecommendationsButton_Click);

            if (this.m_rightDataLog != null)
            {
                RightDataLogSideManager.RecommendationsManager.RecommendationsChanged -= this.RecommendationsChanged_UpdateApplyButton;
            }

            if (this.m_leftDataLog != null)
            {
                LeftDataLogSideManager.RecommendationsManager.RecommendationsChanged -= this.RecommendationsChanged_UpdateApplyButton;
            }
        }

        /// <summary>
        /// The base handling runs first, and then this page refreshes its own controls for the
        /// side.
        /// </summary>
        protected override void State_MemoryChanged(int memoryIndex, Side side)
        {
            base.State_MemoryChanged(memoryIndex, side);
            this.MemoryStateChanged(side);
        }

        /// <summary>
        /// Also called directly from Show with MemoryMode.First to force a refresh of each side.
        /// </summary>
        protected override void State_MemoryModeChanged(MemoryMode memoryMode, Side side)
        {
            base.State_MemoryModeChanged(memoryMode, side);
            this.MemoryStateChanged(side);
        }

        /// <summary>
        /// Side.Both refreshes right before left. Any other value throws ArgumentException.
        /// </summary>
        private void MemoryStateChanged(Side side)
        {
            switch (side)
            {
                case Side.Left:
                    this.MemoryModeChangedLeft();
                    break;
                case Side.Right:
                    this.MemoryModeChangedRight();
                    break;
                case Side.Both:
                    this.MemoryModeChangedRight();
                    this.MemoryModeChangedLeft();
                    break;
                default:
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "{0} side is not supported!", side));
            }
        }

        /// <summary>
        /// The statistics control is refreshed on every call. Recommendations are rebuilt only
        /// while the page is showing and the right context's memory type differs from the last one
        /// recorded, and that new type is then stored.
        /// </summary>
        private void MemoryModeChangedRight()
        {
            if (this.m_rightDataLog != null)
            {
                this.UpdateControls(Side.Right);

                if (this.IsShowing
                    && this.m_rightMemory != this.MemoryTypeForContext(this.State.RightContext))
                {
                    this.m_rightMemory = this.MemoryTypeForContext(this.State.RightContext);
                    this.PopulateRecommendationsList(Side.Right, RecommendationCategory.Directionality);
                }
            }
        }

        /// <summary>
        /// Left counterpart of MemoryModeChangedRight, using m_leftMemory and the left context.
        /// </summary>
        private void MemoryModeChangedLeft()
        {
            if (this.m_leftDataLog != null)
            {
                this.UpdateControls(Side.Left);

                if (this.IsShowing
                    && this.m_leftMemory != this.MemoryTypeForContext(this.State.LeftContext))
                {
                    this.m_leftMemory = this.MemoryTypeForContext(this.State.LeftContext);
                    this.PopulateRecommendationsList(Side.Left, RecommendationCategory.Directionality);
                }
            }
        }

        /// <summary>
        /// Overrides the base handler so that only the Directionality category is listed for this
        /// page.
        /// </summary>
        protected override void RecommendationsChanged_Right(object sender, EventArgs e)
        {
            this.PopulateRecommendationsList(Side.Right, RecommendationCategory.Directionality);
        }

        protected override void RecommendationsChanged_Left(object sender, EventArgs e)
        {
            this.PopulateRecommendationsList(Side.Left, RecommendationCategory.Directionality);
        }

        /// <summary>
        /// An environment change rebuilds the list for this category, passing the right list panel
        /// explicitly.
        /// </summary>
        protected override void EnvironmentChanged_Right(IMemory memory, MemoryEnvironment newEnvironment, MemoryEnvironment oldEnvironment)
        {
            this.PopulateRecommendationsList(Side.Right, RecommendationCategory.Directionality, this.m_rightRecommendationListPanel);
        }

        /// <summary>
        /// Left counterpart of the handler above, passing the left list panel.
        /// </summary>
        protected override void EnvironmentChanged_Left(IMemory memory, MemoryEnvironment newEnvironment, MemoryEnvironment oldEnvironment)
        {
            this.PopulateRecommendationsList(Side.Left, RecommendationCategory.Directionality, this.m_leftRecommendationListPanel);
        }

        /// <summary>
        /// called from ApplyRecommendations Button Click
        /// </summary>
        /// <param name="sender">the object that raised the event</param>
        /// <param name="e">arguments</param>
        protected void m_applyRecommendationsButton_Click(object sender, EventArgs e)
        {
            // Applies only the Directionality recommendations. Other categories are left alone.
            this.ApplyRecommendations(RecommendationCategory.Directionality);
        }

        /// <summary>
        /// Event handler that fires when the recommendations are changed.
        /// </summary>
        /// <param name="sender">the object that raised the event</param>
        /// <param name="e">arguments</param>
        public void RecommendationsChanged_UpdateApplyButton(object sender, EventArgs e)
        {
            // Each side that has a data log has its list panel synchronized. The shared apply
            // button is then enabled or disabled for the whole page, based on the Directionality
            // category.
            if (this.m_rightDataLog != null)
            {
                this.SynchronizeRecommendationList(m_rightRecommendationListPanel);
            }

            if (this.m_leftDataLog != null)
            {
                this.SynchronizeRecommendationList(m_leftRecommendationListPanel);
            }

            m_applyRecommendationsButton.Enabled = this.ShouldApplyButtonBeEnabled(RecommendationCategory.Directionality);
        }

        /// <summary>
        /// Dispose of this object.
        /// </summary>
        public override void Dispose()
        {
            // Detaches the memory events and the PositionChangeAttempted handlers that the
            // adjustment getters attached. Null arrays and null entries are skipped.
            this.UnHookMemoriesListeners();

            if (this.m_rightDirectionalityAdjustment != null)
            {
                foreach (var adjustment in this.m_rightDirectionalityAdjustment)
                {
                    if (adjustment != null)
                    {
                        adjustment.PositionChangeAttempted -= this.DataLoggingDirectionalityFormDirector_RightPositionChangeAttempted;
                    }
                }
            }

            if (this.m_leftDirectionalityAdjustment != null)
            {
                foreach (var adjustment in this.m_leftDirectionalityAdjustment)
                {
                    if (adjustment != null)
                    {
                        adjustment.PositionChangeAttempted -= this.DataLoggingDirectionalityFormDirector_LeftPositionChangeAttempted;
                    }
                }
            }

            base.Dispose();
        }

        /// <summary>
        /// Get the list of recommendations
        /// </summary>
        private void PopulateRecommendations()
        {
            // Fills the list only for sides that have a data log, always for the Directionality
            // category.
            if (this.m_rightDataLog != null)
            {
                this.PopulateRecommendationsList(Side.Right, RecommendationCategory.Directionality);
            }

            if (this.m_leftDataLog != null)
            {
                this.PopulateRecommendationsList(Side.Left, RecommendationCategory.Directionality);
            }
        }

        /// <summary>
        /// Builds the two-value directionality chart from the current memory type's data log. It
        /// returns null when there is no data log memory or when both shares are zero. Shares are
        /// scaled to percent and rounded with halves away from zero. When the adjustment is
        /// directional, the omnidirectional value comes first; otherwise the directional value
        /// comes first.
        /// </summary>
        private double[] GetDataForDirectionalityChartControl(Side side, bool adjSetToDirectional)
        {
            IDataLogMemoryV1 dataLogMemory;

            if (side == Side.Right)
            {
                dataLogMemory = this.m_rightDataLog.GetDataLogMemory(this.MemoryTypeForContext(this.State.RightContext));
            }
            else
            {
                dataLogMemory = this.m_leftDataLog.GetDataLogMemory(this.MemoryTypeForContext(this.State.LeftContext));
            }

            double[] chartData = null;

            // Worked example: a directional share of 0.625 and an omni share of 0.375 give 63 and
            // 38. The values are not corrected to sum to 100 here.
            if (dataLogMemory != null)
            {
                if (dataLogMemory.DirectionalPercentage != 0 || dataLogMemory.OmniDirectionalPercentage != 0)
                {
                    chartData = new double[2];
                    if (adjSetToDirectional)
                    {
                        chartData[0] = (int)Math.Round(dataLogMemory.OmniDirectionalPercentage * 100, MidpointRounding.AwayFromZero);
                        chartData[1] = (int)Math.Round(dataLogMemory.DirectionalPercentage * 100, MidpointRounding.AwayFromZero);
                    }
                    else
                    {
                        chartData[0] = (int)Math.Round(dataLogMemory.DirectionalPercentage * 100, MidpointRounding.AwayFromZero);
                        chartData[1] = (int)Math.Round(dataLogMemory.OmniDirectionalPercentage * 100, MidpointRounding.AwayFromZero);
                    }
                }
            }

            return chartData;
        }

        /// <summary>
        /// Builds the soft, average and loud percentages for the pie chart, forced to sum to
        /// exactly 100. It returns null when all three round to 0.
        /// </summary>
        private double[] GetDataForPieChartControl(Side side, MemoryType memoryType)
        {
            double[] pieChartData = null;

            IDataLogMemoryV1 dataLogMemory;

            if (side == Side.Right)
            {
                dataLogMemory = this.m_rightDataLog.GetDataLogMemory(memoryType);
            }
            else
            {
                dataLogMemory = this.m_leftDataLog.GetDataLogMemory(memoryType);
            }

            var percentageQuiet = Convert.ToInt32(Math.Round(dataLogMemory.InputLevelPercentage[DisplayInputLevel.Soft] * 100, MidpointRounding.AwayFromZero));
            var percentageModerate = Convert.ToInt32(Math.Round(dataLogMemory.InputLevelPercentage[DisplayInputLevel.Average] * 100, MidpointRounding.AwayFromZero));
            var percentageLoud = Convert.ToInt32(Math.Round(dataLogMemory.InputLevelPercentage[DisplayInputLevel.Loud] * 100, MidpointRounding.AwayFromZero));

            if (percentageQuiet != 0
                || percentageModerate != 0
                || percentageLoud != 0)
            {
                pieChartData = new double[3];

                // Rounding can leave the total off 100. For example, 0.333, 0.333 and 0.334 round
                // to 33, 33 and 33, giving a difference of 1.
                var difference = 100 - percentageQuiet - percentageModerate - percentageLoud;

                // The gap is absorbed by the loud share when it is non-zero, and otherwise by the
                // moderate share. For example, 0.505, 0.495 and 0 round to 51, 50 and 0, the
                // difference is -1, and with no loud share the result is 51, 49 and 0.
                if (percentageLoud > 0)
                {
                    percentageLoud += difference;
                }
                else
                {
                    percentageModerate += difference;
                }

                // The order is soft, average, loud, matching the DisplayInputLevel keys read
                // above.
                pieChartData[0] = percentageQuiet;
                pieChartData[1] = percentageModerate;
                pieChartData[2] = percentageLoud;
            }

            return pieChartData;
        }

        #endregion
    }
}
