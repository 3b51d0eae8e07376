/*
 * Builds and runs the advanced expert-assistant panel inside a table panel supplied by the
 * controller. The panel holds a category drop-down, a complaint/action tree, apply and undo
 * buttons, a hint label and an owner-drawn history list. The first Decorate creates these controls
 * and registers them in DirectedControls by name; a later Decorate finds them there and only
 * re-attaches handlers. Selection flows both ways: user picks in the tree are written into m_ea,
 * and m_ea change events write the selection back into the tree, with
 * m_suppressSelectedComplaintActionChanged keeping the two directions from feeding each other.
 * UnDecorate hides the panel and detaches every handler that Decorate attached.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Zenrovio.DataTracking;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Fitting.ExpertAssistant;
using Zenrovio.Hia.Fitting.Undo;
using Zenrovio.Inspire.Controls.General;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using static Zenrovio.Inspire.Framework.FittingLogicCore.BestFitter;
using Zenrovio.Inspire.Framework.GlobalResources;
using static Zenrovio.Inspire.Framework.MVC.FittingModel;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Shared.Controls.Widgets;
using Zenrovio.Shared.Controls.WPF;
using InspireStringEnums;
using Action = Zenrovio.Hia.Fitting.ExpertAssistant.Action;

namespace Zenrovio.Inspire.Main.Directors
{
    /// <summary>
    ///		Summary description for FittingExpertAssistantAdvancedDecorator.
    /// </summary>
    public class FittingExpertAssistantAdvancedDecorator : FittingExpertAssistantDecoratorBase
    {
        /// <summary>
        /// Panel supplied by the controller; on the first Decorate it is filled with one row of
        /// three columns.
        /// </summary>
        private TableLayoutPanel _controlPanel;

        /// <summary>
        /// Raised while ExpertSelectedActionChanged sets the tree selection, so
        /// trvwComplaintActions_AfterSelect does not write the same complaint or action back into
        /// m_ea.
        /// </summary>
        private bool m_suppressSelectedComplaintActionChanged;
        /// <summary>
        /// Kept as a field because undo-stack events, Decorate's reuse branch and UnDecorate all
        /// reach it after the first build.
        /// </summary>
        private RoundButton _btnUndoLastAction;
        private ListBox _lbHistory;
        /// <summary>
        /// Taken from GlobalFittingData at construction; only its UndoStackChanged event is used
        /// here.
        /// </summary>
        private readonly IUndoManager _UndoManager;
        /// <summary>
        /// Cleared before each ApplyAction; while it is still false afterwards,
        /// btnApplyAction_Click restores the busy cursor in its finally block.
        /// </summary>
        private bool _WasCursorRestoredWithModalLaunch;

        /// <summary>
        /// Overload whose return value the scrolling loop compares with node handles.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, int wParam, IntPtr
 lParam);

        /// <summary>
        /// Overload used to send a message whose result is ignored.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern void SendMessage(IntPtr hWnd, uint Msg, int wParam, int
 lParam);

        /// <summary>
        /// Cleared when a click on a complaint selects that complaint's first action automatically,
        /// so the double click that follows does not apply it. A direct click on an action sets it
        /// again.
        /// </summary>
        private bool _executeActionOnDoubleClick = true;

        public FittingExpertAssistantAdvancedDecorator
            (ExpertAssistantManager ea, TableLayoutPanel controlPanel, InspireFittingController controller)
            : base(ea, controlPanel, controller)
        {
            // Only the panel and the undo manager are stored here; no controls exist until
            // Decorate runs.
            _controlPanel = controlPanel;
            _UndoManager = GlobalFittingData.Instance.UndoMgr;
        }

        public override void Decorate()
        {
            // A second Decorate without an UnDecorate in between does nothing, so handlers are
            // never attached twice through this method.
            if (AppliedDecoration)
            {
                return;
            }

            base.Decorate();

            // Every subscription in Decorate has a matching removal in UnDecorate; the two lists
            // must be kept in step.
            _UndoManager.UndoStackChanged += _UndoManager_UndoStackChanged;

            // A control named lblSelectCategory means an earlier Decorate already built the panel.
            // The controls are reused, and only the undo click handler is attached again, because
            // UnDecorate removes it. The undo button starts disabled until the next undo-stack
            // event.
            if (DirectedControls.Contains(@"lblSelectCategory"))
            {
                _btnUndoLastAction.Click += btnUndoLastAction_Click;
                _btnUndoLastAction.Enabled = false;
                m_mainControlPanel.Visible = true;
                
                BindToEventsAndReset();

                return;
            }

            // Each panel is filled inside a LayoutSentry scope that is disposed at its closing
            // brace; the same pattern is nested for every child panel.
            using (new LayoutSentry(_controlPanel, true))
            {
                // First column: the label sits above the category drop-down, and a final 100
                // percent row takes any leftover height.
                var lblSelectCategoryPanel = new DoubleBufferedTableLayoutPanel();
                using (new LayoutSentry(lblSelectCategoryPanel, true))
                {
                    var lblSelectCategory = new AntiAliasLabel();
                    lblSelectCategory.AutoSize = true;
                    lblSelectCategory.Font = FontTheme.GetFont(ThemeFont.ContentAreaControl);
                    lblSelectCategory.Name = @"lblSelectCategory";
                    lblSelectCategory.Text = UITranslator.GetString(InspireStringKeys.EAAdvanced_SelectCategory);
                    // Handlers look controls up in DirectedControls by these names, so renaming a
                    // control means renaming every lookup as well.
                    DirectedControls.Add(lblSelectCategory.Name, lblSelectCategory);

                    var cboCategories = new ComboBox();
                    cboCategories.DropDownStyle = ComboBoxStyle.DropDownList;
                    cboCategories.Name = @"cboCategories";
                    cboCategories.Size = new Size(146, 21);
                    // ExpertSelectedCategoryChangedAndComplaintListChanged raises
                    // m_suppressSelectedCategoryChanged around its own assignment of SelectedItem,
                    // marking that change as programmatic for this handler.
                    cboCategories.SelectedIndexChanged += cboCategories_SelectedIndexChanged;
                    ToolTip.SetToolTip(cboCategories, UITranslator.GetString(InspireStringKeys.CategorySelectorCategories_TT));
                    DirectedControls.Add(cboCategories.Name, cboCategories);

                    lblSelectCategoryPanel.AutoSize = true;
                    lblSelectCategoryPanel.Dock = DockStyle.Fill;
                    lblSelectCategoryPanel.ColumnCount = 1;
                    lblSelectCategoryPanel.RowCount = 3;
                    lblSelectCategoryPanel.RowStyles.Clear();
                    lblSelectCategoryPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
                    lblSelectCategoryPanel.Controls.Add(lblSelectCategory);
                    lblSelectCategoryPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
                    lblSelectCategoryPanel.Controls.Add(cboCategories);
                    lblSelectCategoryPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100.0f));
                }

                // Second column: the label sits above the tree. Complaints are top-level nodes and
                // their actions are child nodes.
                var lblSelectComplaintPanel = new DoubleBufferedTableLayoutPanel();
                using (new LayoutSentry(lblSelectComplaintPanel, true))
                {
                    var lblSelectComplaint = new AntiAliasLabel();
                    lblSelectComplaint.AutoSize = true;
                    lblSelectComplaint.Font = FontTheme.GetFont(ThemeFont.ContentAreaControl);
                    lblSelectComplaint.Name = @"lblSelectComplaint";
                    lblSelectComplaint.Text = UITranslator.GetString(InspireStringKeys.EAAdvanced_SelectComplaint);
                    DirectedControls.Add(lblSelectComplaint.Name, lblSelectComplaint);

                    var trvwComplaintActions = new TreeView();
                    trvwComplaintActions.Dock = DockStyle.Fill;
                    trvwComplaintActions.Name = @"trvwComplaintActions";
                    trvwComplaintActions.Width = 265;
                    // AfterSelect writes the user's choice into m_ea, AfterExpand reruns that
                    // logic for an already selected complaint, and DoubleClick may apply the
                    // selected action.
                    trvwComplaintActions.AfterSelect += trvwComplaintActions_AfterSelect;
                    trvwComplaintActions.AfterExpand += trvwComplaintActions_AfterExpand;
                    trvwComplaintActions.DoubleClick += trvwComplaintActions_DoubleClick;
                    // Keeps the selected action highlighted after focus moves to the buttons.
                    trvwComplaintActions.HideSelection = false;
                    DirectedControls.Add(trvwComplaintActions.Name, trvwComplaintActions);

                    lblSelectComplaintPanel.AutoSize = true;
                    lblSelectComplaintPanel.Dock = DockStyle.Fill;
                    lblSelectComplaintPanel.ColumnCount = 1;
                    lblSelectComplaintPanel.RowCount = 2;
                    lblSelectComplaintPanel.RowStyles.Clear();
                    lblSelectComplaintPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
                    lblSelectComplaintPanel.Controls.Add(lblSelectComplaint);
                    lblSelectComplaintPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100.0f));
                    lblSelectComplaintPanel.Controls.Add(trvwComplaintActions);
                }

                // Third column: a grid of two columns and four rows. Column 0 is fixed at 150 wide
                // and holds the buttons and the hint; column 1 takes the rest and holds the label
                // and the history list.
                var buttonPanel = new DoubleBufferedTableLayoutPanel();
                using (new LayoutSentry(buttonPanel, true))
                {
                    var btnApplyAction = new RoundButton();
                    btnApplyAction.Name = @"btnApplyAction";
                    btnApplyAction.Text = UITranslator.GetString(InspireStringKeys.EAAdvanced_ApplyAction);
                    btnApplyAction.Width = 138;
                    btnApplyAction.Click += btnApplyAction_Click;
                    ToolTip.SetToolTip(btnApplyAction, UITranslator.GetString(InspireStringKeys.EAAdvanced_ApplyAction_TT));
                    ThemeManager.Instance.ApplyTheme(btnApplyAction, RoundButtonTheme.Default);
                    DirectedControls.Add(btnApplyAction.Name, btnApplyAction);

                    _btnUndoLastAction = new RoundButton();
                    _btnUndoLastAction.Name = @"btnUndoLastAction";
                    _btnUndoLastAction.Text = UITranslator.GetString(InspireStringKeys.EAAdvanced_UndoLastAction);
                    _btnUndoLastAction.Width = 138;
                    _btnUndoLastAction.Enabled = false;
                    _btnUndoLastAction.Click += btnUndoLastAction_Click;
                    ToolTip.SetToolTip(_btnUndoLastAction, UITranslator.GetString(InspireStringKeys.EAAdvanced_UndoLastAction));
                    ThemeManager.Instance.ApplyTheme(_btnUndoLastAction, RoundButtonTheme.Default);
                    DirectedControls.Add(_btnUndoLastAction.Name, btnApplyAction);

                    var lblHintTipText = new AntiAliasLabel();
                    lblHintTipText.Dock = DockStyle.Fill;
                    lblHintTipText.Font = FontTheme.GetFont(ThemeFont.ContentAreaControl);
                    // Hint text is shown in red to set it apart from the other labels.
                    lblHintTipText.ForeColor = Color.Red;
                    lblHintTipText.Name = @"lblHintTipText";
                    DirectedControls.Add(lblHintTipText.Name, lblHintTipText);

                    var lblAdjustmentModification = new AntiAliasLabel();
                    lblAdjustmentModification.AutoSize = true;
                    lblAdjustmentModification.Font = FontTheme.GetFont(ThemeFont.ContentAreaControl);
                    lblAdjustmentModification.Name = @"lblAdjustmentModification";
                    lblAdjustmentModification.Text = UITranslator.GetString(InspireStringKeys.EAAdvanced_AdjustmentModification);
                    DirectedControls.Add(lblAdjustmentModification.Name, lblAdjustmentModification);

                    //Adding history listbox
                    _lbHistory = new ListBox();
                    // Fills its grid cell; with a horizontal scrollbar, long history lines can be
                    // scrolled instead of being cut off.
                    _lbHistory.Dock = DockStyle.Fill;
                    _lbHistory.HorizontalScrollbar = true;
                    _lbHistory.ScrollAlwaysVisible = false;
                    _lbHistory.Name = @"lbHistory";
                    // Items are painted by lbHistory_DrawItem, and SelectionMode.None turns the
                    // list into a display the user cannot select from.
                    _lbHistory.DrawMode = DrawMode.OwnerDrawFixed;
                    _lbHistory.DrawItem += lbHistory_DrawItem;
                    _lbHistory.SelectionMode = SelectionMode.None;
                    DirectedControls.Add(_lbHistory.Name, _lbHistory);

                    buttonPanel.Dock = DockStyle.Fill;

                    buttonPanel.ColumnCount = 2;
                    buttonPanel.RowCount = 4;
                    buttonPanel.ColumnStyles.Clear();
                    buttonPanel.RowStyles.Clear();
                    buttonPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 150));
                    buttonPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100.0f));

                    // Row 0 holds the label over the history column, rows 1 and 2 hold the apply
                    // and undo buttons, and row 3, the 100 percent row, holds the hint. The
                    // history list starts at row 1 and spans rows 1 to 3, beside both buttons and
                    // the hint.
                    buttonPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
                    buttonPanel.Controls.Add(lblAdjustmentModification, 1, 0);
                    buttonPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
                    buttonPanel.Controls.Add(btnApplyAction, 0, 1);
                    buttonPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
                    buttonPanel.Controls.Add(_btnUndoLastAction, 0, 2);
                    buttonPanel.Controls.Add(_lbHistory, 1, 1);
                    buttonPanel.SetRowSpan(_lbHistory, 3);
                    buttonPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100.0f));
                    buttonPanel.Controls.Add(lblHintTipText, 0, 3);
                }

                // Outer layout: the first two columns size to their content and the third takes
                // all remaining width.
                _controlPanel.Dock = DockStyle.Fill;

                _controlPanel.RowCount = 1;
                _controlPanel.ColumnCount = 3;
                _controlPanel.ColumnStyles.Clear();

                _controlPanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
                _controlPanel.Controls.Add(lblSelectCategoryPanel, 0, 0);

                _controlPanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
                _controlPanel.Controls.Add(lblSelectComplaintPanel, 1, 0);

                _controlPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100.0f));
                _controlPanel.Controls.Add(buttonPanel, 2, 0);
            }

            // m_ea is set to the global expert assistant before any handler is bound, so every
            // subscription below attaches to that instance.
            m_ea = GlobalFittingData.Instance.ExpertAssistantMgr;

            m_mainControlPanel.Visible = true;
            BindToEventsAndReset();

            // This complicated bit of "state" insures that we always have exactly one ExpertAssistantManager instance
            // being tracked at any given time. It is too easy to throw one away and start tracking a new one.
            // This removes all older ExpertAssistantManagers from the undo tracking collection.
            StopTrackingAllExpertAssistantManagers();
            // Registered only after the older instances are removed, which leaves exactly this one
            // tracked.
            GlobalFittingData.Instance.UndoMgr.UndoItemsToTrack.Add(m_ea);
        }

        /// <summary>
        /// Subscribes to the expert assistant, the fitting state, instrument changes and both
        /// sides' best-fit completion. It then resets in Advanced mode and replays the change
        /// handlers once, so the controls match the fresh state. Calling it twice without an
        /// UnDecorate in between attaches every handler twice.
        /// </summary>
        private void BindToEventsAndReset()
        {
            m_ea.CategoryListChanged += ExpertCategoryListChanged;
            m_ea.ExecuteCustomFunction += ExpertExecuteCustomFunction;
            m_ea.HistoryListChanged += ExpertHistoryListChanged;
            m_ea.SelectedCategoryChangedAndComplaintListChanged += ExpertSelectedCategoryChangedAndComplaintListChanged;
            m_ea.SelectedActionChanged += ExpertSelectedActionChanged;
            m_ea.HintTipChanged += ExpertHintTipChanged;
            m_ea.SelectedComplaintChanged += ExpertSelectedComplaintChanged;

            ResetExpertAssistant(ExpertAssistantMode.Advanced);
            // The handlers are called directly with a null sender. Their order matters: the
            // category and complaint step builds the tree nodes before ExpertSelectedActionChanged
            // searches them.
            ExpertCategoryListChanged(null, EventArgs.Empty);
            ExpertSelectedCategoryChangedAndComplaintListChanged(null, EventArgs.Empty);
            ExpertSelectedComplaintChanged(null, EventArgs.Empty);
            ExpertSelectedActionChanged(null, EventArgs.Empty);

            State.MemoryChanged += State_MemoryChanged;
            State.CurrentMemoryEnabledChanged += State_CurrentMemoryEnabledChanged;
            State.SideChanged += State_SideChanged;
            State.PostCopyLtoR += State_PostInstrumentMemoryCopy;
            State.PostCopyRtoL += State_PostInstrumentMemoryCopy;
            State.FittingDataManager.LeftInstrumentChanged += InstrumentChanged;
            State.FittingDataManager.RightInstrumentChanged += InstrumentChanged;

            // Both sides' best fitters report completion to the same handler.
            State.FittingDataManager.GetInstrument(Side.Left).BestFitter.BestFitComplete += BestFitComplete;
            State.FittingDataManager.GetInstrument(Side.Right).BestFitter.BestFitComplete += BestFitComplete;
        }

        /// <summary>
        /// Reverses Decorate: hides the panel and detaches the handlers. The controls stay in
        /// DirectedControls, so the next Decorate takes the reuse branch.
        /// </summary>
        public override void UnDecorate()
        {
            if (!AppliedDecoration)
            {
                return;
            }

            base.UnDecorate();

            _UndoManager.UndoStackChanged -= _UndoManager_UndoStackChanged;

            m_mainControlPanel.Visible = false;
            m_ea.CategoryListChanged -= ExpertCategoryListChanged;
            m_ea.ExecuteCustomFunction -= ExpertExecuteCustomFunction;
            m_ea.HistoryListChanged -= ExpertHistoryListChanged;
            m_ea.SelectedCategoryChangedAndComplaintListChanged -= ExpertSelectedCategoryChangedAndComplaintListChanged;
            m_ea.SelectedActionChanged -= ExpertSelectedActionChanged;
            m_ea.HintTipChanged -= ExpertHintTipChanged;
            m_ea.SelectedComplaintChanged -= ExpertSelectedComplaintChanged;
            _btnUndoLastAction.Click -= btnUndoLastAction_Click;

            State.MemoryChanged -= State_MemoryChanged;
            State.CurrentMemoryEnabledChanged -= State_CurrentMemoryEnabledChanged;
            State.SideChanged -= State_SideChanged;
            State.PostCopyLtoR -= State_PostInstrumentMemoryCopy;
            State.PostCopyRtoL -= State_PostInstrumentMemoryCopy;
            State.FittingDataManager.LeftInstrumentChanged -= InstrumentChanged;
            State.FittingDataManager.RightInstrumentChanged -= InstrumentChanged;

            // Detaches from the best fitters of the instruments that are current at this moment.
            State.FittingDataManager.GetInstrument(Side.Left).BestFitter.BestFitComplete -= BestFitComplete;
            State.FittingDataManager.GetInstrument(Side.Right).BestFitter.BestFitComplete -= BestFitComplete;
        }

        private void btnApplyAction_Click(object sender, EventArgs e)
        {
            // The busy cursor set here must be restored exactly once, either during a modal launch
            // or in the finally block.
            InspireController.Instance.View.SetCursor(CursorType.Busy);
            try
            {
                // Logs the complaint and action texts joined by " - "; for a complaint "A" and an
                // action "B" the logged text is "A - B". Both selections must be non-null here.
                TrackData.ExpertAssistantAdvanced(string.Concat(m_ea.SelectedComplaint.Text," - ",m_ea.SelectedAction.Text));
                /* performed long running task in different place so setting this flag there */
                _WasCursorRestoredWithModalLaunch = false;
                // The modal handler is attached only for the duration of ApplyAction and detached
                // in finally, even when ApplyAction throws.
                InspireController.Instance.View.BeginModal += View_BeginModal;
                m_ea.ApplyAction();
            }
            finally
            {
                InspireController.Instance.View.BeginModal -= View_BeginModal;
                // Restores the busy cursor here unless the flag shows it was already restored
                // while the action ran.
                if (!_WasCursorRestoredWithModalLaunch)
                {
                    InspireController.Instance.View.RestoreCursor(CursorType.Busy);
                }
            }
        }

        void btnUndoLastAction_Click(object sender, EventArgs e)
        {
            // Undoes only when the undo manager reports an item exists; usage is tracked before
            // the undo runs.
            if (UndoRedoManager.UndoItemsExist)
            {
                TrackData.UndoExpertAssistantAdjustment();
                UndoRedoManager.Undo(0);
            }
        }

        private void _UndoManager_UndoStackChanged(object sender, EventArgs e)
        {
            // Reads UndoRedoManager.UndoItemsExist, so the button is enabled exactly when
            // something can be undone.
            _btnUndoLastAction.Enabled = UndoRedoManager.UndoItemsExist;
        }

        private void View_BeginModal(Object sender, EventArgs e)
        {
            // Restores the busy cursor as soon as a modal view begins during ApplyAction.
            InspireController.Instance.View.RestoreCursor(CursorType.Busy);
        }

        private void ExpertSelectedCategoryChangedAndComplaintListChanged(Object sender, EventArgs e)
        {
            // Does nothing when no category is selected. Otherwise it mirrors the category into
            // the combo box and rebuilds the tree with one ComplaintTreeNode per complaint.
            if (null != m_ea.SelectedCategory)
            {
                var cboCategories = (ComboBox)DirectedControls[@"cboCategories"];
                TreeView trvwComplaintActions = (TreeView)DirectedControls[@"trvwComplaintActions"];

                m_suppressSelectedCategoryChanged = true;
                cboCategories.SelectedItem = m_ea.SelectedCategory;
                m_suppressSelectedCategoryChanged = false;

                // Clearing the nodes drops the old selection; ExpertSelectedActionChanged has to
                // run afterwards to select an action again.
                trvwComplaintActions.Nodes.Clear();

                Complaints complaints = m_ea.SelectedCategory.Complaints;
                foreach (Complaint complaint in complaints)
                {
                    var treeNode = new ComplaintTreeNode(complaint);
                    trvwComplaintActions.Nodes.Add(treeNode);
                }

                Button btnApplyAction = (Button)DirectedControls[@"btnApplyAction"];
                // A category with no complaints leaves an empty tree and a disabled apply button.
                btnApplyAction.Enabled = (complaints.Count > 0);

                trvwComplaintActions.FullRowSelect = true;
            }
        }

        /// <summary>
        /// Updates the tree view selected item from the _ea.SelectedAction.
        /// </summary>
        private void ExpertSelectedActionChanged(Object sender, EventArgs e)
        {
            // Searches complaint nodes for m_ea.SelectedComplaint and, under that node, action
            // nodes for m_ea.SelectedAction, comparing with ==. If nothing matches, the current
            // tree selection is left unchanged.
            TreeView trvwComplaintActions = (TreeView)DirectedControls[@"trvwComplaintActions"];

            foreach (ComplaintTreeNode complaintTreeNode in trvwComplaintActions.Nodes)
            {
                if (complaintTreeNode.Complaint == m_ea.SelectedComplaint)
                {
                    foreach (ActionTreeNode actionTreeNode in complaintTreeNode.Nodes)
                    {
                        if (actionTreeNode.Action == m_ea.SelectedAction)
                        {
                            // This flag keeps the selection change from being handled again by AfterSelect,
                            // which would otherwise push the same values back into the expert assistant.
                            m_suppressSelectedComplaintActionChanged = true;
                            trvwComplaintActions.SelectedNode = actionTreeNode;
                            m_suppressSelectedComplaintActionChanged = false;
                            var treeNode = (TreeNode)trvwComplaintActions.SelectedNode;
                            // Scrolls the tree as needed so the newly selected action is on
                            // screen.
                            treeNode.EnsureVisible();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs in three steps: write the choice into m_ea when the user made it, collapse the
        /// other expanded complaints, then scroll the active complaint to the top.
        /// </summary>
        private void trvwComplaintActions_AfterSelect(Object sender, TreeViewEventArgs e)
        {
            TreeView trvwComplaintActions = (TreeView)DirectedControls[@"trvwComplaintActions"];

            bool newCategorySelected = false;
            // A top-level node is a complaint; an action node always has its complaint as parent.
            if (e.Node.Parent == null)
            {
                newCategorySelected = true;
            }

            // Any mouse interaction with the trvwComplaintActions control should alwasy signal that this is the current complaint list.
            // and select the first action that is in it. If a new compliant is selected (EventArgs.Action should be TreeViewAction.Unknown)
            // we will need to keep track of that so we don't accidentally execute an action we don't want to.
            if ((int) e.Action != (int) TreeViewAction.Unknown)
            {
                // Only user-driven selections reach this point. The assignment to SelectedNode
                // below raises AfterSelect again with TreeViewAction.Unknown, and that nested call
                // skips this block and goes straight to collapsing and scrolling.
                if (newCategorySelected)
                {
                    var complaintTreeNode = (ComplaintTreeNode)e.Node;
                    // Nodes[0] requires the complaint to have at least one action.
                    var firstActionTreeNodeInList = (ActionTreeNode)complaintTreeNode.Nodes[0];

                    trvwComplaintActions.SelectedNode = firstActionTreeNodeInList;

                    // The click that moved to the first action must not apply it on the double
                    // click that follows.
                    _executeActionOnDoubleClick = false;
                    if (!m_suppressSelectedComplaintActionChanged)
                    {
                        // Picking a complaint also makes its first action the expert assistant's
                        // action, and then runs the media player.
                        m_ea.SelectedComplaint = complaintTreeNode.Complaint;
                        var actionTreeNode = (ActionTreeNode)complaintTreeNode.Nodes[0];
                        m_ea.SelectedAction = actionTreeNode.Action;
                        RunMediaPlayer();
                    }
                }
                else
                {
                    if (m_suppressSelectedComplaintActionChanged == false)
                    {
                        // A direct click on an action re-arms apply-on-double-click.
                        _executeActionOnDoubleClick = true;
                        var actionTreeNode = (ActionTreeNode)e.Node;
                        var complaintTreeNode = (ComplaintTreeNode)actionTreeNode.Parent;

                        // When an action is executed we need to insure that there is an attached compliant.
                        // This instane was the first instance where an action was executed without a parent
                        // compliant ErrorNotifications, started crashing when trying to get to m_ea.SelectedCompaint
                        // and was null.
                        m_ea.SelectedAction = actionTreeNode.Action;
                        m_ea.SelectedAction.ParentComplaint = complaintTreeNode.Complaint;
                    }
                }
            }

            // Keeps only the active complaint open. For example, selecting an action under
            // complaint C gives selectedNode C, so any other expanded complaint D is collapsed
            // while C stays open.
            foreach (ComplaintTreeNode complaintTreeNode in trvwComplaintActions.Nodes)
            {
                ComplaintTreeNode selectedNode = null;
                if (trvwComplaintActions.SelectedNode.Parent != null)
                    selectedNode = (ComplaintTreeNode)trvwComplaintActions.SelectedNode.Parent;
                else
                    selectedNode = (ComplaintTreeNode)trvwComplaintActions.SelectedNode;
                if (!ReferenceEquals(selectedNode, complaintTreeNode) && complaintTreeNode.IsExpanded && !complaintTreeNode.IsSelected)
                {
                    complaintTreeNode.Collapse();
                }
            }

            // The complaint heading is scrolled to the top rather than the action, so its actions
            // appear beneath it.
            if (trvwComplaintActions.SelectedNode.Parent != null)
            {
                ScrollNodeToTopIfPossible(trvwComplaintActions, (TreeNode)trvwComplaintActions.SelectedNode.Parent);
            }
            else
            {
                ScrollNodeToTopIfPossible(trvwComplaintActions, (TreeNode)trvwComplaintActions.SelectedNode);
            }
        }

        /// <summary>
        /// This method is used to run action on treeview's node double click
        /// </summary>
        private void trvwComplaintActions_DoubleClick(Object sender, EventArgs e)
        {
            // Applies only when an action node is selected and the flag is set. A double click
            // whose first click selected a complaint (and so its first action) is ignored once,
            // and the flag is re-armed.
            var trvwComplaintActions = (TreeView)DirectedControls[@"trvwComplaintActions"];
            if (trvwComplaintActions.SelectedNode == null)
            {
                return;
            }
            bool newCategorySelected = false;
            if (trvwComplaintActions.SelectedNode.Parent == null)
            {
                newCategorySelected = true;
            }
            if (!newCategorySelected)
            {
                if (_executeActionOnDoubleClick)
                {
                    btnApplyAction_Click(sender, e);
                }
                else
                {
                    _executeActionOnDoubleClick = true;
                }
            }
        }

        private void trvwComplaintActions_AfterExpand(Object sender, TreeViewEventArgs e)
        {
            // Expanding the complaint that is already selected reruns AfterSelect with the
            // expand's arguments. Because a user expand is not TreeViewAction.Unknown, it also
            // selects that complaint's first action.
            if (e.Node.IsSelected)
            {
                trvwComplaintActions_AfterSelect(sender, e);
            }
        }

        /// <summary>
        /// The standard Treeview control doesn't scroll the selected node to the top of the node's container.
        /// This method will scroll down to the selected node so that it is displayed at the top of the node's parent container.
        /// </summary>
        private void ScrollNodeToTopIfPossible(TreeView tvw, TreeNode node)
        {
            // EnsureVisible brings the node into view first; the loop then scrolls one step at a
            // time until the node is at the top.
            node.EnsureVisible();
            IntPtr lastReturn = IntPtr.Zero;
            while (true)
            {
                // The reply is compared against the node's own handle to tell whether the node has
                // reached the top.
                var firstVisibleNode = SendMessage(tvw.Handle, 0x110A, 0x5, node.Handle);
                if (node.Handle == firstVisibleNode) break;
                // An unchanged reply means the last scroll did not move the view, for example when
                // the node is too near the end of the list to reach the top. This stops the loop
                // from spinning.
                if (lastReturn == firstVisibleNode) break;
                lastReturn = firstVisibleNode;
                // Each pass sends one scroll message, then queries again at the top of the loop.
                SendMessage(tvw.Handle, 0x0115, 1, 0);
            }
        }

        private void ExpertHintTipChanged(Object sender, EventArgs e)
        {
            Label lblHintTipText = (Label)DirectedControls[@"lblHintTipText"];
            // Copies the text as is, so an empty hint clears the label.
            lblHintTipText.Text = m_ea.HintTipText;
        }

        /// <summary>
        /// Do specific tasks different from the logic in the base class's ResetExpertAssistant() method.
        /// </summary>
        protected override void DoSpecialResetActivities()
        {
            base.DoSpecialResetActivities();
            // Clear any hint tip text.  It isn't valid if the fitting is reset.
            Label lblHintTipText = (Label)DirectedControls[@"lblHintTipText"];
            lblHintTipText.Text = "";
        }

        #region State (main state object) event handlers.

        private void State_SideChanged(Object sender, EventArgs e)
        {
            // A side change runs the full internal reset.
            DoExpertAssistantInternalStateReset();
        }

        private void DoExpertAssistantInternalStateReset()
        {
            // Resets in the current mode, then replays the handlers so the categories and
            // complaints are rebuilt before the action is selected and the hint is refreshed.
            ResetExpertAssistant(m_ea.ExpertAssistantMode);
            ExpertHistoryListChanged(null, EventArgs.Empty);
            ExpertCategoryListChanged(null, EventArgs.Empty);
            ExpertSelectedCategoryChangedAndComplaintListChanged(null, EventArgs.Empty);
            ExpertSelectedActionChanged(null, EventArgs.Empty);
            ExpertHintTipChanged(null, EventArgs.Empty);
        }

        /// <summary>
        /// Called after an instrument memory copy (Left to Right or Right to Left).
        /// </summary>
        protected void State_PostInstrumentMemoryCopy(Object sender, EventArgs e)
        {
            // Memory copies in both directions share the same reset.
            DoExpertAssistantInternalStateReset();
        }

        /// <summary>
        /// Called when the ExpertAssistant panel is selected and a complaint is selected.
        /// </summary>
        private void ExpertSelectedComplaintChanged(Object sender, EventArgs e)
        {
            // Runs the media player only when a complaint is selected; a cleared complaint does
            // nothing.
            if (m_ea.SelectedComplaint != null)
            {
                RunMediaPlayer();
            }
        }

        #endregion
    }
    /// <summary>
    /// Tree node for one complaint. Its text and its ActionTreeNode children are built once in the
    /// constructor, one child per action in the order complaint.Actions yields them.
    /// </summary>
    public class ComplaintTreeNode : TreeNode
    {
        private Complaint m_complaint;

        #region Constructors
        public ComplaintTreeNode(Complaint complaint)
        {
            m_complaint = complaint;

            this.Text = complaint.Text;

            foreach (Action action in complaint.Actions)
            {
                var treeNode = new ActionTreeNode(action);
                Nodes.Add(treeNode);
            }
        }
        #endregion

        /// <summary>
        /// AfterSelect reads this to set m_ea.SelectedComplaint, and ExpertSelectedActionChanged
        /// reads it to find the node for the selected complaint.
        /// </summary>
        public Complaint Complaint
        {
            get
            {
                return m_complaint;
            }
        }
    }
    /// <summary>
    /// Leaf node for one action; its text is taken from the action when the node is constructed.
    /// </summary>
    public class ActionTreeNode : TreeNode
    {
        private Action m_action;

        #region Constructors
        public ActionTreeNode(Action action)
        {
            m_action = action;
            this.Text = action.Text;
        }
        #endregion

        /// <summary>
        /// AfterSelect reads this to set m_ea.SelectedAction, and ExpertSelectedActionChanged reads
        /// it to match the selected action.
        /// </summary>
        public Action Action
        {
            get
            {
                return m_action;
            }
        }
    }
}
