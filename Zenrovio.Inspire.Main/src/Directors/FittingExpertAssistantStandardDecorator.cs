/*
 * Builds and drives the standard-mode expert assistant panel: a column with category and complaint
 * drop-downs and a Begin button, a history list, and a column of at most four response buttons.
 * The first Decorate creates these controls and registers them in DirectedControls; later calls
 * only show the panel and rebind. BindToEventsAndReset attaches handlers to the expert assistant
 * manager, the fitting state and both instruments' best fitters, and UnDecorate detaches the same
 * set. Manager events refill the combos, history and buttons, while combo choices and button
 * clicks write back to the manager, with suppress flags and a temporary unsubscribe stopping the
 * echo.
 */
#region

using System;
using System.Drawing;
using System.Windows.Forms;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Shared.Controls.Widgets;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.MVC;
using static Zenrovio.Inspire.Framework.MVC.FittingModel;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Hia.Fitting.ExpertAssistant;
using Zenrovio.Hia.Audiology;
using Zenrovio.DataTracking;
using static Zenrovio.Inspire.Framework.FittingLogicCore.BestFitter;

#endregion

namespace Zenrovio.Inspire.Main.Directors
{
    /// <summary>
    /// Provides a Decorator for the different forms and views that support the Expert Assistant Standard.
    /// </summary>
    public class FittingExpertAssistantStandardDecorator : FittingExpertAssistantDecoratorBase
    {
        #region Member Fields

        /// <summary>
        /// The panel passed to the constructor; Decorate fills it with three equal-width columns.
        /// </summary>
        TableLayoutPanel _controlPanel;
        /// <summary>
        /// Third column of the panel, holding the response buttons; ExpertResponsesChanged clears
        /// and rebuilds it.
        /// </summary>
        TableLayoutPanel _ResponseButtonContainer;
        /// <summary>
        /// Set while ExpertSelectedComplaintChanged pushes the manager's complaint into the combo,
        /// so cboComplaints_SelectedIndexChanged does not write that same value back to the
        /// manager.
        /// </summary>
        bool m_suppressSelectedComplaintChanged;
        /// <summary>
        /// Cleared before BeginComplaint runs and read in that click's finally block, where the
        /// wait cursor is restored only while it is false.
        /// </summary>
        bool _WasCursorRestoredWithModalLaunch;

        #endregion Member Fields

        #region Constructors/Destructors

        /// <summary>
        /// Creates an instance of the decorator.
        /// </summary>
        /// <param name="ea">The ExpertAssistantManager.</param>
        /// <param name="controlPanel">The panel to decorate.</param>
        /// <param name="controller">The Current Controller.</param>
        public FittingExpertAssistantStandardDecorator(ExpertAssistantManager ea, TableLayoutPanel controlPanel, InspireFittingController controller) : base(ea, controlPanel, controller)
        {
            _controlPanel = controlPanel;
        }

        #endregion Constructors/Destructors

        #region Public members

        /// <summary>
        /// Decorates the control with the controls for expert assistant standard mode.
        /// </summary>
        public override void Decorate()
        {
            // A repeated call returns here, so BindToEventsAndReset cannot attach its handlers
            // twice for one decoration.
            if (AppliedDecoration)
            {
                return;
            }
            base.Decorate();

            // The controls are built once and kept in DirectedControls after UnDecorate, so a
            // later Decorate only shows the panel and rebinds. This path does not reassign m_ea or
            // touch undo tracking.
            if (DirectedControls.Contains(InspireFittingControlId.lblSelectCategory))
            {
                m_mainControlPanel.Visible = true;
                BindToEventsAndReset();
                return;
            }

            // Everything built in this block goes into DirectedControls under its control id,
            // which is how the handlers below find each control again.
            using (new LayoutSentry(_controlPanel, true))
            {
                DoubleBufferedTableLayoutPanel columnHolder1 = new DoubleBufferedTableLayoutPanel();
                columnHolder1.SuspendLayout();

                Label lblSelectCategory = new AntiAliasLabel();
                lblSelectCategory.AutoSize = true;
                lblSelectCategory.Dock = DockStyle.Fill;
                lblSelectCategory.Font = FontTheme.GetFont(ThemeFont.StepHeader);
                lblSelectCategory.Name = InspireFittingControlId.lblSelectCategory;
                lblSelectCategory.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Standard);
                DirectedControls.Add(lblSelectCategory.Name, lblSelectCategory);

                ComboBox cboCategories = new ComboBox();
                cboCategories.Dock = DockStyle.Fill;
                cboCategories.DropDownStyle = ComboBoxStyle.DropDownList;
                cboCategories.Name = InspireFittingControlId.cboCategories;
                cboCategories.SelectedIndexChanged += cboCategories_SelectedIndexChanged;
                ToolTip.SetToolTip(cboCategories, UITranslator.GetString(InspireStringEnums.InspireStringKeys.ChooseStandard));
                DirectedControls.Add(cboCategories.Name, cboCategories);


                Label lblSelectComplaint = new AntiAliasLabel();
                lblSelectComplaint.AutoSize = true;
                lblSelectComplaint.Dock = DockStyle.Fill;
                lblSelectComplaint.Font = FontTheme.GetFont(ThemeFont.StepHeader);
                lblSelectComplaint.Name = InspireFittingControlId.lblSelectComplaint;
                lblSelectComplaint.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.SelectComplaint);
                DirectedControls.Add(lblSelectComplaint.Name, lblSelectComplaint);

                ComboBox cboComplaints = new ComboBox();
                cboComplaints.Dock = DockStyle.Fill;
                cboComplaints.DropDownStyle = ComboBoxStyle.DropDownList;
                cboComplaints.Name = InspireFittingControlId.cboComplaints;
                cboComplaints.Size = new Size(161, 21);
                cboComplaints.SelectedIndexChanged += cboComplaints_SelectedIndexChanged;
                ToolTip.SetToolTip(cboComplaints, UITranslator.GetString(InspireStringEnums.InspireStringKeys.ChooseComplaint));
                DirectedControls.Add(cboComplaints.Name, cboComplaints);

                RoundButton btnBeginComplaint = new RoundButton();
                btnBeginComplaint.AutoSize = true;
                btnBeginComplaint.Click += btnBeginComplaint_Click;
                btnBeginComplaint.Dock = DockStyle.Fill;
                // Equal minimum and maximum widths pin the Begin button at 120 pixels wide, while
                // its height can still grow with AutoSize.
                btnBeginComplaint.MaximumSize = new Size(120, 10000);
                btnBeginComplaint.MinimumSize = new Size(120, 0);
                btnBeginComplaint.Name = InspireFittingControlId.btnBeginComplaint;
                btnBeginComplaint.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Begin);
                ThemeManager.Instance.ApplyTheme(btnBeginComplaint, RoundButtonTheme.Action);
                ToolTip.SetToolTip(btnBeginComplaint, UITranslator.GetString(InspireStringEnums.InspireStringKeys.SelectComplaintAndBegin));
                DirectedControls.Add(btnBeginComplaint.Name, btnBeginComplaint);

                columnHolder1.Dock = DockStyle.Fill;
                columnHolder1.ColumnCount = 1;
                // Five AutoSize rows hold the five controls in the order they are added, and the
                // sixth row, at 100 percent, takes the leftover height so the controls stay packed
                // at the top.
                columnHolder1.RowCount = 6;
                columnHolder1.ColumnStyles.Clear();
                columnHolder1.RowStyles.Add(new RowStyle(SizeType.AutoSize));
                columnHolder1.Controls.Add(lblSelectCategory);
                columnHolder1.RowStyles.Add(new RowStyle(SizeType.AutoSize));
                columnHolder1.Controls.Add(cboCategories);
                columnHolder1.RowStyles.Add(new RowStyle(SizeType.AutoSize));
                columnHolder1.Controls.Add(lblSelectComplaint);
                columnHolder1.RowStyles.Add(new RowStyle(SizeType.AutoSize));
                columnHolder1.Controls.Add(cboComplaints);
                columnHolder1.RowStyles.Add(new RowStyle(SizeType.AutoSize));
                columnHolder1.Controls.Add(btnBeginComplaint);
                columnHolder1.RowStyles.Add(new RowStyle(SizeType.Percent, 100));

                DoubleBufferedTableLayoutPanel columnHolder2 = new DoubleBufferedTableLayoutPanel();
                columnHolder2.SuspendLayout();

                Label lblAdjustmentModification = new AntiAliasLabel();
                lblAdjustmentModification.AutoSize = true;
                lblAdjustmentModification.Dock = DockStyle.Fill;
                lblAdjustmentModification.Font = FontTheme.GetFont(ThemeFont.StepHeader);
                lblAdjustmentModification.Name = InspireFittingControlId.lblAdjustmentModification;
                lblAdjustmentModification.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.History);
                DirectedControls.Add(lblAdjustmentModification.Name, lblAdjustmentModification);

                ListBox lbHistory = new ListBox();
                lbHistory.Dock = DockStyle.Fill;
                // Owner-drawn with a fixed item height, so every history item is painted by
                // lbHistory_DrawItem rather than by the list box.
                lbHistory.DrawMode = DrawMode.OwnerDrawFixed;
                lbHistory.DrawItem += lbHistory_DrawItem;
                lbHistory.HorizontalScrollbar = true;
                lbHistory.Name = InspireFittingControlId.lbHistory;
                lbHistory.ScrollAlwaysVisible = false;
                DirectedControls.Add(lbHistory.Name, lbHistory);

                columnHolder2.Dock = DockStyle.Fill;
                columnHolder2.ColumnCount = 1;
                columnHolder2.RowCount = 2;
                columnHolder2.RowStyles.Clear();
                columnHolder2.RowStyles.Add(new RowStyle(SizeType.AutoSize));
                columnHolder2.Controls.Add(lblAdjustmentModification);
                columnHolder2.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
                columnHolder2.Controls.Add(lbHistory);

                // Starts empty. ExpertResponsesChanged replaces these row styles with its own
                // layout.
                DoubleBufferedTableLayoutPanel columnHolder3 = new DoubleBufferedTableLayoutPanel();
                columnHolder3.ColumnCount = 1;
                columnHolder3.Dock = DockStyle.Fill;
                columnHolder3.RowCount = 3;
                columnHolder3.RowStyles.Clear();
                // The 100 percent row on top takes the spare height and pushes the AutoSize rows
                // below it to the bottom.
                columnHolder3.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
                columnHolder3.RowStyles.Add(new RowStyle(SizeType.AutoSize));
                columnHolder3.RowStyles.Add(new RowStyle(SizeType.AutoSize));

                _ResponseButtonContainer = columnHolder3;

                _controlPanel.Dock = DockStyle.Fill;
                _controlPanel.RowCount = 1;
                _controlPanel.ColumnCount = 3;
                _controlPanel.ColumnStyles.Clear();
                // All three columns are 100 percent, and percent styles are shared in proportion,
                // so each column gets a third of the width.
                _controlPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
                _controlPanel.Controls.Add(columnHolder1, 0, 0);
                _controlPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
                _controlPanel.Controls.Add(columnHolder2, 1, 0);
                _controlPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
                _controlPanel.Controls.Add(columnHolder3, 2, 0);

                // columnHolder3 was never suspended, so only the first two holders need resuming.
                columnHolder1.ResumeLayout();
                columnHolder2.ResumeLayout();
            }

            // m_ea is replaced here with the global manager before any handler is attached, so
            // every binding below goes to that instance.
            m_ea = GlobalFittingData.Instance.ExpertAssistantMgr;
            m_mainControlPanel.Visible = true;
            BindToEventsAndReset();
            // Clears existing expert assistant tracking first. Only afterwards is this manager
            // added to the undo manager's tracked items.
            StopTrackingAllExpertAssistantManagers();
            GlobalFittingData.Instance.UndoMgr.UndoItemsToTrack.Add(m_ea);
        }

        private void BindToEventsAndReset()
        {
            // Every subscription in this method has a matching unsubscribe in UnDecorate; keep the
            // two lists in step.
            m_ea.BeginComplaintEnabledChanged += ExpertBeginComplaintEnabledChanged;
            m_ea.CategoryListChanged += ExpertCategoryListChanged;
            m_ea.ExecuteCustomFunction += ExpertExecuteCustomFunction;
            m_ea.HistoryListChanged += ExpertHistoryListChanged;
            m_ea.ResponsesChanged += ExpertResponsesChanged;
            m_ea.SelectedCategoryChangedAndComplaintListChanged += ExpertSelectedCategoryChangedAndComplaintListChanged;
            m_ea.SelectedComplaintChanged += ExpertSelectedComplaintChanged;
            // Binding always forces Standard mode. DoExpertAssistantInternalStateReset instead
            // keeps the manager's current mode.
            ResetExpertAssistant(ExpertAssistantMode.Standard);
            // The handlers are called directly with a null sender to pull the manager's state into
            // the controls. Categories come first so the category combo has items before the
            // complaint list and the selection are applied.
            ExpertCategoryListChanged(null, EventArgs.Empty);
            ExpertSelectedCategoryChangedAndComplaintListChanged(null, EventArgs.Empty);
            ExpertSelectedComplaintChanged(null, EventArgs.Empty);
            ExpertBeginComplaintEnabledChanged(null, EventArgs.Empty);
            State.MemoryChanged += State_MemoryChanged;
            State.CurrentMemoryEnabledChanged += State_CurrentMemoryEnabledChanged;
            State.SideChanged += State_SideChanged;
            State.PostCopyLtoR += State_PostInstrumentMemoryCopy;
            State.PostCopyRtoL += State_PostInstrumentMemoryCopy;
            State.FittingDataManager.LeftInstrumentChanged += InstrumentChanged;
            State.FittingDataManager.RightInstrumentChanged += InstrumentChanged;
            // Subscribes to the best fitters of the instruments loaded now; UnDecorate detaches
            // from whatever GetInstrument returns at that later moment.
            State.FittingDataManager.GetInstrument(Side.Left).BestFitter.BestFitComplete += BestFitComplete;
            State.FittingDataManager.GetInstrument(Side.Right).BestFitter.BestFitComplete += BestFitComplete;
        }

        /// <summary>
        /// Undecorates the control from the controls for expert assistant standard.
        /// </summary>
        public override void UnDecorate()
        {
            // Returns early when not decorated, so handlers are never removed twice.
            if (!AppliedDecoration)
            {
                return;
            }
            base.UnDecorate();

            // The controls stay in the panel and in DirectedControls; they are only hidden, ready
            // for the short path in Decorate.
            m_mainControlPanel.Visible = false;

            m_ea.BeginComplaintEnabledChanged -= ExpertBeginComplaintEnabledChanged;
            m_ea.CategoryListChanged -= ExpertCategoryListChanged;
            m_ea.ExecuteCustomFunction -= ExpertExecuteCustomFunction;
            m_ea.HistoryListChanged -= ExpertHistoryListChanged;
            m_ea.ResponsesChanged -= ExpertResponsesChanged;
            m_ea.SelectedCategoryChangedAndComplaintListChanged -= ExpertSelectedCategoryChangedAndComplaintListChanged;
            m_ea.SelectedComplaintChanged -= ExpertSelectedComplaintChanged;
            State.MemoryChanged -= State_MemoryChanged;
            State.CurrentMemoryEnabledChanged -= State_CurrentMemoryEnabledChanged;
            State.SideChanged -= State_SideChanged;
            State.PostCopyLtoR -= State_PostInstrumentMemoryCopy;
            State.PostCopyRtoL -= State_PostInstrumentMemoryCopy;
            State.FittingDataManager.LeftInstrumentChanged -= InstrumentChanged;
            State.FittingDataManager.RightInstrumentChanged -= InstrumentChanged;
            State.FittingDataManager.GetInstrument(Side.Left).BestFitter.BestFitComplete -= BestFitComplete;
            State.FittingDataManager.GetInstrument(Side.Right).BestFitter.BestFitComplete -= BestFitComplete;
        }

        #endregion Public members

        #region Private members

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // The finally block puts the cursor back even when navigation throws.
            InspireController.Instance.View.SetCursor(CursorType.WaitCursor);
            try
            {
                Controller.NavigateToView(FittingViewType.CancelTargetMode);
            }
            finally
            {
                InspireController.Instance.View.RestoreCursor(CursorType.WaitCursor);
            }
        }

        private void btnBeginComplaint_Click(object sender, EventArgs e)
        {
            // Records the begin action as the complaint id plus " - Begin", formatted in the
            // current culture; for complaint id 7 it logs "7 - Begin". SelectedComplaint is read
            // without a null check.
            TrackData.ExpertAssistantStandardBegin(string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0} - Begin", m_ea.SelectedComplaint.ID));
            InspireController.Instance.View.SetCursor(CursorType.WaitCursor);
            try
            {
                _WasCursorRestoredWithModalLaunch = false;
                // Attached only while BeginComplaint runs, so a modal dialog it opens gets a
                // normal cursor from View_BeginModal. The finally block detaches it.
                InspireController.Instance.View.BeginModal += View_BeginModal;
                m_ea.BeginComplaint();
            }
            finally
            {
                InspireController.Instance.View.BeginModal -= View_BeginModal;
                if (!_WasCursorRestoredWithModalLaunch)
                {
                    InspireController.Instance.View.RestoreCursor(CursorType.WaitCursor);
                }
            }
        }

        /// <summary>
        /// Restores the wait cursor as soon as a modal view begins, so the user does not face a
        /// dialog under a busy cursor.
        /// </summary>
        private void View_BeginModal(object sender, EventArgs e)
        {
            InspireController.Instance.View.RestoreCursor(CursorType.WaitCursor);
        }

        private void ResponseButtonClicked(object sender, EventArgs e)
        {
            InspireController.Instance.View.SetCursor(CursorType.WaitCursor);
            try
            {
                RoundButton button = null;
                if (sender is RoundButton)
                {
                    button = sender as RoundButton;
                }
                Response response = null;
                // Each response button carries its Response in Tag, set when
                // ExpertResponsesChanged built it.
                if (button.Tag is Response)
                {
                    response = button.Tag as Response;
                    // Logs complaint id, the ActionID of the last history entry and the response
                    // id, joined with " - " in the invariant culture, for example "3 - 12 - 2".
                    // This indexes HistoryList.Count - 1, so it relies on the history holding at
                    // least one entry.
                    TrackData.ExpertAssistantStandardResponse(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} - {1} - {2}", m_ea.SelectedComplaint.ID, m_ea.HistoryList[m_ea.HistoryList.Count - 1].ActionID, response.ID));
                }
                // Hands the chosen response to the manager, which may then raise ResponsesChanged
                // or HistoryListChanged and rebuild these buttons.
                m_ea.ExecuteResponse(response);
            }
            finally
            {
                InspireController.Instance.View.RestoreCursor(CursorType.WaitCursor);
            }
        }

        private void ExpertBeginComplaintEnabledChanged(object sender, EventArgs e)
        {
            Button btnBeginComplaint = (Button)DirectedControls[InspireFittingControlId.btnBeginComplaint];
            btnBeginComplaint.Enabled = m_ea.BeginComplaintEnabled;
        }

        private void ExpertResponsesChanged(object sender, EventArgs e)
        {
            // The panel supports at most four responses; a fifth throws a translated
            // AudiologyException before any button is touched.
            if (m_ea.Responses.Count > 4)
            {
                throw new AudiologyException(UITranslator.GetString(InspireStringEnums.InspireStringKeys.ErrorMessage_MaxNumberOfResponses));
            }

            // With no responses, the old buttons stay on screen but disabled, and the layout is
            // not rebuilt.
            if (m_ea.Responses.Count == 0)
            {
                foreach (Control control in _ResponseButtonContainer.Controls)
                {
                    control.Enabled = false;
                }
                return;
            }

            using (new LayoutSentry(_ResponseButtonContainer, true))
            {
                // Old buttons are removed and new ones are created on every change rather than
                // reused.
                _ResponseButtonContainer.Controls.Clear();
                _ResponseButtonContainer.RowStyles.Clear();

                int row = 0;
                // Row 0 is a 100 percent spacer, so the buttons fill rows 1 and up from the
                // bottom. With two responses, row 0 is the spacer and rows 1 and 2 hold buttons.
                _ResponseButtonContainer.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
                row++;

                foreach (Response response in m_ea.Responses)
                {
                    RoundButton btn = new RoundButton();
                    // Every button shares this click handler, which tells them apart through the
                    // Response stored in Tag.
                    btn.Click += ResponseButtonClicked;
                    btn.Dock = DockStyle.Left;
                    btn.Enabled = response.Enabled;
                    btn.Name = response.Text;
                    btn.Tag = response;
                    btn.Text = response.Text;
                    btn.Width = 120;
                    ThemeManager.Instance.ApplyTheme(btn, RoundButtonTheme.Action);
                    ToolTip.SetToolTip(btn, response.Text);
                    _ResponseButtonContainer.RowStyles.Add(new RowStyle(SizeType.AutoSize));
                    _ResponseButtonContainer.Controls.Add(btn, 0, row);
                    row++;
                }
            }
        }

        private void ExpertSelectedCategoryChangedAndComplaintListChanged(object sender, EventArgs e)
        {
            // With no selected category nothing is changed, and both combos keep their current
            // contents.
            if (null != m_ea.SelectedCategory)
            {
                ComboBox cboCategories = (ComboBox)DirectedControls[InspireFittingControlId.cboCategories];
                ComboBox cboComplaints = (ComboBox)DirectedControls[InspireFittingControlId.cboComplaints];

                // Suppresses the category combo's change handler so that showing the manager's
                // choice is not written back to the manager.
                m_suppressSelectedCategoryChanged = true;
                cboCategories.SelectedItem = m_ea.SelectedCategory;
                m_suppressSelectedCategoryChanged = false;
                // The complaint combo holds the Complaint objects themselves, so
                // ExpertSelectedComplaintChanged can select by object and
                // cboComplaints_SelectedIndexChanged can cast SelectedItem straight back.
                cboComplaints.Items.Clear();
                Complaints complaints = m_ea.SelectedCategory.Complaints;
                foreach (Complaint complaint in complaints)
                {
                    cboComplaints.Items.Add(complaint);
                }
            }
        }

        private void ExpertSelectedComplaintChanged(object sender, EventArgs e)
        {
            // Detached for the duration so that any SelectedComplaintChanged raised while the UI
            // updates does not re-enter this handler. The finally block re-attaches it even if
            // this code throws.
            m_ea.SelectedComplaintChanged -= ExpertSelectedComplaintChanged;

            try
            {
                ComboBox cboComplaints = (ComboBox)DirectedControls[InspireFittingControlId.cboComplaints];
                if (m_ea.SelectedComplaint != null)
                {
                    // Media only plays for an actual complaint. A null complaint just clears the
                    // combo selection below.
                    RunMediaPlayer();
                }
                // Without this flag, setting SelectedItem would fire
                // cboComplaints_SelectedIndexChanged and assign the same complaint back to the
                // manager.
                m_suppressSelectedComplaintChanged = true;
                cboComplaints.SelectedItem = m_ea.SelectedComplaint;
                m_suppressSelectedComplaintChanged = false;
            }
            finally
            {
                m_ea.SelectedComplaintChanged += ExpertSelectedComplaintChanged;
            }
        }

        private void cboComplaints_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox cboComplaints = (ComboBox)DirectedControls[InspireFittingControlId.cboComplaints];
            // Only user-driven changes reach the manager. Changes made by
            // ExpertSelectedComplaintChanged are skipped while its flag is set.
            if (!m_suppressSelectedComplaintChanged)
            {
                m_ea.SelectedComplaint = (Complaint)cboComplaints.SelectedItem;
            }
        }

        /// <summary>
        /// A side change resets the assistant and refreshes every view from the manager.
        /// </summary>
        protected void State_SideChanged(object sender, EventArgs e)
        {
            DoExpertAssistantInternalStateReset();
        }

        private void DoExpertAssistantInternalStateReset()
        {
            // Resets in the manager's current mode, not forced to Standard as in
            // BindToEventsAndReset.
            ResetExpertAssistant(m_ea.ExpertAssistantMode);
            // Same order as in BindToEventsAndReset: categories, then complaints, then selected
            // complaint, so each combo has its items before a selection is applied.
            ExpertCategoryListChanged(null, EventArgs.Empty);
            ExpertSelectedCategoryChangedAndComplaintListChanged(null, EventArgs.Empty);
            ExpertSelectedComplaintChanged(null, EventArgs.Empty);
            ExpertHistoryListChanged(null, EventArgs.Empty);
            // Unlike the bind path, this also refreshes history and responses. An empty response
            // list here leaves the old buttons disabled.
            ExpertResponsesChanged(null, EventArgs.Empty);
            ExpertBeginComplaintEnabledChanged(null, EventArgs.Empty);
        }

        /// <summary>
        /// Copying memory from one side to the other, in either direction, resets the assistant
        /// through the same path as a side change.
        /// </summary>
        protected void State_PostInstrumentMemoryCopy(object sender, EventArgs e)
        {
            DoExpertAssistantInternalStateReset();
        }
        #endregion Private members
    }
}
