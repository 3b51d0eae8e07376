/*
 * Runs the self-diagnosis page of data logging. For each side that has a data log it builds a
 * self-diagnosis statistics control and a recommendation list panel, and fills the control from
 * that side's instrument self-diagnostics. The controls are refreshed whenever the self-diagnosis
 * manager reports a status change. On show, each side with a statistics control is forced into
 * live memory mode, its memory buttons are disabled, its SelfCheck recommendations are listed, and
 * the recommendation and apply-button listeners are hooked. Hide undoes these steps. A self-check
 * request from either control opens the self-diagnostics view, switching to binaural selection
 * first when both sides support it.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.FittingViews.WPF;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Shared.Controls.Widgets;

namespace Zenrovio.Inspire.Main.DataLogging
{
    public class DataLoggingSelfDiagnosisFormDirector : DataLoggingFormDirectorBase
    {
        public DataLoggingSelfDiagnosisFormDirector(InspireFittingController controller)
            : base(controller, true)
        {
            // Controls are created before the status subscription, so the first StatusChanged
            // callback already finds the layouts it refreshes.
            InitializeDirector();
            // Removed again in Dispose; without that the manager's event would keep this director
            // reachable and keep calling into its disposed controls.
            State.FittingDataManager.SelfDiagnosisManager.StatusChanged += this.SelfDiagnosisManager_StatusChanged;
        }

        #region IDispose

        /// <summary>
        /// Unhooks the per-side self-check events and the manager event before base disposal. In
        /// this file the layouts only ever hold UserControlDataLogSelfDiagnosis instances, which
        /// makes the hard casts hold.
        /// </summary>
        public override void Dispose()
        {
            if (m_rightStatisticsLayout != null)
            {
                ((UserControlDataLogSelfDiagnosis)this.m_rightStatisticsLayout).SelfCheckAttempted -= SelfCheckAttemptedOnRight;
            }

            if (m_leftStatisticsLayout != null)
            {
                ((UserControlDataLogSelfDiagnosis)this.m_leftStatisticsLayout).SelfCheckAttempted -= SelfCheckAttemptedOnLeft;
            }

            State.FittingDataManager.SelfDiagnosisManager.StatusChanged -= this.SelfDiagnosisManager_StatusChanged;
            // Base disposal comes last so the layout fields still refer to the live controls while
            // their handlers are removed.
            base.Dispose();
        }

        #endregion IDispose

        #region IDataLoggingFormDirector

        /// <summary>
        /// Initializes the director by verifying that the forms are present and creating the statistical controls.
        /// </summary>
        protected override void InitializeDirector()
        {
            // Repeated calls do nothing once initialized; because the flag is set only after
            // CreateControls returns, an exception there leaves the director uninitialized.
            if (!_Initialized)
            {
                base.InitializeDirector();
                CreateControls();
                _Initialized = true;
            }
        }

        /// <summary>
        /// Refreshes both sides without reinitializing; a side whose layout was never created
        /// passes null and is skipped by UpdateControls.
        /// </summary>
        private void SelfDiagnosisManager_StatusChanged(object sender, EventArgs e)
        {
            UpdateControls(Side.Left, this.m_leftStatisticsLayout, false);
            UpdateControls(Side.Right, this.m_rightStatisticsLayout, false);
        }

        /// <summary>
        /// Update the UserControl object and reinitialize if directed.
        /// </summary>
        /// <param name="side">Reference to <see cref="Side"/> object.</param>
        /// <param name="userControl">Reference to UserControl object. Example: m_leftStatisticsLayout.</param>
        /// <param name="reInitialize"> if set to <c>true</c> [re initialize].</param>
        protected override void UpdateControls(Side side, UserControlDataLogBase userControl, bool reInitialize)
        {
            // Anything that is not a self-diagnosis control is ignored entirely, including the
            // base update.
            if (userControl != null && (userControl as UserControlDataLogSelfDiagnosis) != null)
            {
                UserControlDataLogSelfDiagnosis userControlDataLogSelfDiagnosis = (UserControlDataLogSelfDiagnosis)userControl;

                base.UpdateControls(side, userControl, reInitialize);
                // Right maps to RightContext and Left to LeftContext; any other side value yields
                // a null context, so only the base update runs.
                SideContext context = ((side == Side.Right) ? State.RightContext : null) ?? ((side == Side.Left) ? State.LeftContext : null);
                if (context != null)
                {
                    // Both conditions are needed: an instrument whose definition lists the feature
                    // but exposes no SelfDiagnostics object is treated as unsupported. When
                    // unsupported, the availability flag and percentages keep their earlier
                    // values.
                    userControlDataLogSelfDiagnosis.SelfDiagnosticsSupported = (context.Instrument.SelfDiagnostics != null) && context.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SelfDiagnostics);
                    if (userControlDataLogSelfDiagnosis.SelfDiagnosticsSupported)
                    {
                        ISelfDiagnostics diags = context.Instrument.SelfDiagnostics;
                        if (diags != null)
                        {
                            // The control is updated from the shared state before the availability
                            // flag and figures below are set.
                            userControlDataLogSelfDiagnosis.Update(State);
                            // Incomplete runs still count as available data; a state not listed
                            // here leaves the previous availability flag unchanged.
                            switch (diags.DiagnosticsCompletedState)
                            {
                                case DiagnosticsCompletedState.NonePerformed:
                                    userControlDataLogSelfDiagnosis.SelfDiagnosticsDataAvailable = false;
                                    break;

                                case DiagnosticsCompletedState.Completed:
                                case DiagnosticsCompletedState.IncompleteNoArtifacts:
                                case DiagnosticsCompletedState.IncompleteMinArtifacts:
                                    userControlDataLogSelfDiagnosis.SelfDiagnosticsDataAvailable = true;
                                    break;
                            }

                            if (userControlDataLogSelfDiagnosis.SelfDiagnosticsDataAvailable)
                            {
                                // The directional-mic figure is written only when the circuit
                                // supports directionality; otherwise that property keeps whatever
                                // value it held before.
                                userControlDataLogSelfDiagnosis.DirectionalitySupported = context.Instrument.Definition.SupportsCircuitFeature(CircuitFeatures.Directionality);
                                userControlDataLogSelfDiagnosis.CircuitSelfDiagnosticsPercentage = diags.CircuitPercentGood;
                                userControlDataLogSelfDiagnosis.ReceiverSelfDiagnosticsPercentage = diags.ReceiverPercentGood;
                                userControlDataLogSelfDiagnosis.OmniMicSelfDiagnosticsPercentage = diags.OmniMicPercentGood;
                                if (userControlDataLogSelfDiagnosis.DirectionalitySupported)
                                {
                                    userControlDataLogSelfDiagnosis.DirMicSelfDiagnosticsPercentage = diags.DirMicPercentGood;
                                }

                                // The user run count is shown as a plain number in the current
                                // culture, for example 3 becomes "3".
                                userControlDataLogSelfDiagnosis.SelfDiagnosticsAttemptedText = string.Format(CultureInfo.CurrentCulture, "{0}", diags.NumberOfUserRuns);
                            }
                        }
                    }
                }
            }
        }

        #region IDataLoggingFormDirector

        /// <summary>
        /// Shows this instance.
        /// </summary>
        public override void Show()
        {
            // The base show runs first so the per-side panels are in place before PostShow fills
            // and configures them.
            base.Show();
            PostShow();
        }

        /// <summary>
        /// Shows the completely.
        /// </summary>
        public override void ShowCompletely()
        {
            base.ShowCompletely();
            PostShow();
        }

        /// <summary>
        /// For each side with a statistics control, the order is: list SelfCheck recommendations,
        /// force live mode, reflect it in the view, lock memory buttons, then refresh figures.
        /// Listeners are hooked once at the end, after the lists are populated.
        /// </summary>
        private void PostShow()
        {
            if (m_rightStatisticsLayout != null)
            {
                PopulateRecommendationsList(Side.Right, RecommendationCategory.SelfCheck, m_rightRecommendationListPanel);

                // The mode is set on the context and the change handler is then called directly,
                // so the view shows Live for that side.
                State.RightContext.CurrentMemoryMode = MemoryMode.Live;
                State_MemoryModeChanged(MemoryMode.Live, Side.Right);
                DisableMemoryButtons(Side.Right);

                UpdateControls(Side.Right, m_rightStatisticsLayout, false);
            }

            if (m_leftStatisticsLayout != null)
            {
                PopulateRecommendationsList(Side.Left, RecommendationCategory.SelfCheck, m_leftRecommendationListPanel);

                State.LeftContext.CurrentMemoryMode = MemoryMode.Live;
                State_MemoryModeChanged(MemoryMode.Live, Side.Left);
                DisableMemoryButtons(Side.Left);

                UpdateControls(Side.Left, m_leftStatisticsLayout, false);
            }

            HookRecommendationsListeners();
        }

        /// <summary>
        /// Hides this instance.
        /// </summary>
        public override void Hide()
        {
            // Listeners are unhooked before the base hide, mirroring PostShow, which hooks them
            // after showing.
            UnHookRecommendationsListeners();

            base.Hide();

            if (m_rightStatisticsLayout != null)
            {
                // Memory buttons are re-enabled only for sides that PostShow disabled, that is,
                // sides with a statistics control.
                EnableMemoryButtons(Side.Right);
            }

            if (m_leftStatisticsLayout != null)
            {
                EnableMemoryButtons(Side.Left);
            }
        }

        #endregion

        /// <summary>
        /// Handles a change of the right side recommendations.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected override void RecommendationsChanged_Right(object sender, EventArgs e)
        {
            // Only the SelfCheck category is re-listed, into the right panel built in
            // CreateControls.
            PopulateRecommendationsList(Side.Right, RecommendationCategory.SelfCheck, m_rightRecommendationListPanel);
        }

        /// <summary>
        /// Handles a change of the left side recommendations.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected override void RecommendationsChanged_Left(object sender, EventArgs e)
        {
            PopulateRecommendationsList(Side.Left, RecommendationCategory.SelfCheck, m_leftRecommendationListPanel);
        }

        /// <summary>
        /// Synchronizes the recommendation lists and updates the apply button.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected void RecommendationsChanged_UpdateApplyButton(object sender, EventArgs e)
        {
            // Each present side's list panel is synchronized before the button state is computed.
            if (m_rightDataLog != null)
            {
                SynchronizeRecommendationList(m_rightRecommendationListPanel);
            }

            if (m_leftDataLog != null)
            {
                SynchronizeRecommendationList(m_leftRecommendationListPanel);
            }

            // Enablement is evaluated over six categories combined, while the click handler
            // applies SelfCheck alone.
            m_applyRecommendationsButton.Enabled = ShouldApplyButtonBeEnabled(RecommendationCategory.FeatureUsage | RecommendationCategory.SoundEnvironmentUsage | RecommendationCategory.Noise | RecommendationCategory.ListeningRange | RecommendationCategory.WindNoise | RecommendationCategory.SelfCheck);
        }

        /// <summary>
        /// Applies the self diagnostics recommendations.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected void m_applyRecommendationsButton_Click(object sender, EventArgs e)
        {
            // Applies recommendations of the SelfCheck category only.
            ApplyRecommendations(RecommendationCategory.SelfCheck);
        }

        #endregion

        #region Controls Creation Methods

        /// <summary>
        /// Builds, for each side with a data log, a self-diagnosis statistics control and then a
        /// recommendation list panel, and registers each in DirectedControls under its name. The
        /// right control is added to its panel while the panel's layout is suspended. The left
        /// control is added only if its panel does not already contain it.
        /// </summary>
        private void CreateControls()
        {
            if (this.m_rightDataLog != null)
            {
                m_rightStatisticsPanel.SuspendLayout();
                this.m_rightStatisticsLayout = new UserControlDataLogSelfDiagnosis();
                this.m_rightStatisticsLayout.SuspendLayout();
                this.m_rightStatisticsLayout.Name = "m_rightStatisticsLayout";
                this.m_rightStatisticsLayout.Side = Side.Right;
                this.m_rightStatisticsLayout.Dock = DockStyle.Fill;
                this.m_rightStatisticsLayout.Padding = new Padding(20, 10, 30, 5);
                ((UserControlDataLogSelfDiagnosis)this.m_rightStatisticsLayout).SimulatedDataSource = this.m_rightDataLog.IsDataSimulated || this.m_rightDataLog.IsDataRetrieved;
                ((UserControlDataLogSelfDiagnosis)this.m_rightStatisticsLayout).SelfCheckAttempted += SelfCheckAttemptedOnRight;

                // This is the only call that passes reInitialize as true; every later refresh
                // passes false.
                UpdateControls(Side.Right, m_rightStatisticsLayout, true);

                m_rightStatisticsPanel.Controls.Add(this.m_rightStatisticsLayout);

                DirectedControls.Add("m_rightStatisticsLayout", this.m_rightStatisticsLayout);

                this.m_rightStatisticsLayout.ResumeLayout(false);
                m_rightStatisticsPanel.ResumeLayout(false);
                m_rightStatisticsPanel.PerformLayout();
            }

            if (this.m_leftDataLog != null)
            {
                this.m_leftStatisticsLayout = new UserControlDataLogSelfDiagnosis();
                this.m_leftStatisticsLayout.SuspendLayout();
                this.m_leftStatisticsLayout.Name = "m_leftStatisticsLayout";
                this.m_leftStatisticsLayout.Side = Side.Left;
                this.m_leftStatisticsLayout.Dock = DockStyle.Fill;
                this.m_leftStatisticsLayout.Padding = new Padding(20, 10, 30, 5);
                ((UserControlDataLogSelfDiagnosis)this.m_leftStatisticsLayout).SimulatedDataSource = this.m_leftDataLog.IsDataSimulated || this.m_leftDataLog.IsDataRetrieved;
                ((UserControlDataLogSelfDiagnosis)this.m_leftStatisticsLayout).SelfCheckAttempted += SelfCheckAttemptedOnLeft;

                // Filled before being placed in its panel, as on the right side.
                UpdateControls(Side.Left, m_leftStatisticsLayout, true);

                this.m_leftStatisticsLayout.ResumeLayout(false);
                this.m_leftStatisticsLayout.PerformLayout();

                DirectedControls.Add("m_leftStatisticsLayout", this.m_leftStatisticsLayout);

                if (!m_leftStatisticsPanel.Controls.Contains(this.m_leftStatisticsLayout))
                {
                    m_leftStatisticsPanel.SuspendLayout();
                    m_leftStatisticsPanel.Controls.Add(this.m_leftStatisticsLayout);
                    m_leftStatisticsPanel.ResumeLayout(false);
                    m_leftStatisticsPanel.PerformLayout();
                }
            }

            if (this.m_rightDataLog != null)
            {
                // The list panel sits inside the side's recommendation panel. For a 600 by 400
                // parent it starts at left 50, top RecommendationsPanelTopMargin plus 50, and is
                // 525 wide and 250 high. Anchoring on all four edges keeps those margins as the
                // parent resizes.
                m_rightRecommendationListPanel = new DoubleBufferedPanel();
                m_rightRecommendationListPanel.Name = "rightRecommendations";
                m_rightRecommendationListPanel.Top = RecommendationsPanelTopMargin + 50;
                m_rightRecommendationListPanel.Left = 50;
                m_rightRecommendationListPanel.Width = m_rightRecommendationPanel.Width - 75;
                m_rightRecommendationListPanel.Height = m_rightRecommendationPanel.Height - 150;
                m_rightRecommendationListPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                m_rightRecommendationListPanel.AutoScroll = true;
                m_rightRecommendationPanel.Controls.Add(m_rightRecommendationListPanel);

                DirectedControls.Add("m_rightRecommendationListPanel", m_rightRecommendationListPanel);
            }

            if (this.m_leftDataLog != null)
            {
                // Same geometry as the right list panel, taken from the left recommendation panel.
                m_leftRecommendationListPanel = new DoubleBufferedPanel();
                m_leftRecommendationListPanel.Name = "leftRecommendations";
                m_leftRecommendationListPanel.Top = RecommendationsPanelTopMargin + 50;
                m_leftRecommendationListPanel.Left = 50;
                m_leftRecommendationListPanel.Width = m_leftRecommendationPanel.Width - 75;
                m_leftRecommendationListPanel.Height = m_leftRecommendationPanel.Height - 150;
                m_leftRecommendationListPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                m_leftRecommendationListPanel.AutoScroll = true;
                m_leftRecommendationPanel.Controls.Add(m_leftRecommendationListPanel);

                DirectedControls.Add("m_leftRecommendationListPanel", m_leftRecommendationListPanel);
            }
        }

        /// <summary>
        /// Either side's self-check request triggers the same navigation; the sender is not used.
        /// </summary>
        private void SelfCheckAttemptedOnRight(object sender, EventArgs e)
        {
            NavigateToSelfDiag();
        }

        private void SelfCheckAttemptedOnLeft(object sender, EventArgs e)
        {
            NavigateToSelfDiag();
        }

        /// <summary>
        /// The binaural switch is considered only when the fitting supports both sides but only one
        /// is currently selected. The sides whose controls report self-diagnostics support are
        /// collected. Only if that comes out as Both is the binaural side button gesture raised
        /// before navigating.
        /// </summary>
        private void NavigateToSelfDiag()
        {
            if (State.SupportedSide == Side.Both && State.CurrentSide != Side.Both)
            {
                SideHelper side = new SideHelper();
                UserControlDataLogSelfDiagnosis self = this.m_rightStatisticsLayout as UserControlDataLogSelfDiagnosis;
                if (self != null && self.SelfDiagnosticsSupported)
                {
                    side.Add(Side.Right);
                }
                self = this.m_leftStatisticsLayout as UserControlDataLogSelfDiagnosis;
                if (self != null && self.SelfDiagnosticsSupported)
                {
                    side.Add(Side.Left);
                }
                if (side.Side == Side.Both)
                {
                    // Raised before navigation so the self-diagnostics view opens with the
                    // binaural selection.
                    this.Controller.Gesture_SelectBinauralSideButtonClicked();
                }
            }

            ((Controller<FittingModel, IFittingView, FittingViewType>)this.Controller).NavigateToView(FittingViewType.SelfDiagnostics);
            // Both sides are refreshed after navigation; a null layout for an absent side is
            // ignored.
            UpdateControls(Side.Right, m_rightStatisticsLayout, false);
            UpdateControls(Side.Left, m_leftStatisticsLayout, false);
        }

        /// <summary>
        /// Hooks the apply button click and, for each side with a data log, that side's
        /// RecommendationsChanged event. UnHookRecommendationsListeners removes exactly the same
        /// set, so the two calls must stay paired across show and hide.
        /// </summary>
        private void HookRecommendationsListeners()
        {
            AddApplyRecommendationsButtonClickEventHandler(this.m_applyRecommendationsButton_Click);

            if (m_rightDataLog != null)
            {
                RightDataLogSideManager.RecommendationsManager.RecommendationsChanged += RecommendationsChanged_UpdateApplyButton;
            }

            if (m_leftDataLog != null)
            {
                LeftDataLogSideManager.RecommendationsManager.RecommendationsChanged += RecommendationsChanged_UpdateApplyButton;
            }
        }

        private void UnHookRecommendationsListeners()
        {
            // Mirrors HookRecommendationsListeners, using the same per-side data-log checks.
            RemoveApplyRecommendationsButtonClickEventHandler(this.m_applyRecommendationsButton_Click);

            if (m_rightDataLog != null)
            {
                RightDataLogSideManager.RecommendationsManager.RecommendationsChanged -= RecommendationsChanged_UpdateApplyButton;
            }

            if (m_leftDataLog != null)
            {
                LeftDataLogSideManager.RecommendationsManager.RecommendationsChanged -= RecommendationsChanged_UpdateApplyButton;
            }
        }

        #endregion
    }
}
