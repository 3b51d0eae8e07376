/*
 * Shows one SingleCaptureCurvePanel row for each capture composite held by a
 * RealTimeCaptureManager, in a scrollable list with headers and view-all and delete-all buttons.
 * Initialize must run before use: it hooks the manager's events, stores the row height and layout
 * options, and builds the rows from the manager's collection. The manager's add and delete events
 * then add or remove single rows, and the bulk-replacement events pause layout and autoscroll
 * around a batch. Row scrolls and wheel scrolls make the scroll bar decorator recalculate its
 * value. The buttons and each row's delete request go back to the manager, and the list changes
 * only when the manager raises its events.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Controls.General;
using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.GlobalResources.Providers;
using Zenrovio.Shared.Controls.Widgets;
using InspireStringEnums;

namespace Zenrovio.Inspire.Main.RealTimeCapture
{
    public class RealTimeCaptureCurvesPanel : UserControl
    {
        /// <summary>
        /// Source of the rows and of every event this panel reacts to. It is null until Initialize
        /// and is replaced if Initialize runs again.
        /// </summary>
        private RealTimeCaptureManager _RealTimeCaptureManager;

        /// <summary>
        /// Created on first use and given to every row, so all rows share one tooltip. Dispose
        /// releases it.
        /// </summary>
        private PFSToolTip m_toolTip;
        /// <summary>
        /// Wraps the vertical scroll bar of pnlCurveList. Its value must be recalculated after any
        /// scroll that the bar itself did not cause.
        /// </summary>
        private VerticalScrollBarDecorator _VerticalScrollBarDecorator;
        private bool _UseCloseHorizontalSpacing;
        
        /// <summary>
        /// Read only when rows are added or removed, so changing it does not recolor rows that
        /// already exist.
        /// </summary>
        private bool _AlternateBackgroundColorsEnabled = true;

        /// <summary>
        /// Row height in pixels. Initialize also uses it as the wheel step and the scroll-click
        /// step.
        /// </summary>
        private int _SingleCapturePanelHeight = 40;

        private BorderStyle _CurveLabelBorderStyle = BorderStyle.Fixed3D;

        public RealTimeCaptureCurvesPanel()
        {
            InitializeComponent();
            // Must come after InitializeComponent, because pnlCurveList exists only once that has
            // run.
            _VerticalScrollBarDecorator = new VerticalScrollBarDecorator(pnlCurveList);
            pnlCurveList.MouseWheel += pnlCurveList_MouseWheel;
            CrosTransmitterSide = Side.Right;
        }

        /// <summary>
        /// May be called again with another manager: handlers are first removed from the old one,
        /// so its events stop reaching this panel.
        /// </summary>
        public void Initialize(RealTimeCaptureManager realTimeCaptureManager, int singleCapturePanelHeight, bool useCloseHorizontalSpacing, BorderStyle curveLabelBorderStyle)
        {
            _UseCloseHorizontalSpacing = useCloseHorizontalSpacing;

            if (_RealTimeCaptureManager != null)
            {
                _RealTimeCaptureManager.CaptureCompositeAdded -= RealTimeCaptureManager_CaptureCompositeAdded;
                _RealTimeCaptureManager.CaptureCompositeDeleted -= RealTimeCaptureManager_CaptureCompositeDeleted;
                _RealTimeCaptureManager.CaptureCompositeBulkReplacementUpcoming -= RealTimeCaptureManager_CaptureCompositeBulkReplacementUpcoming;
                _RealTimeCaptureManager.CaptureCompositeBulkReplacementCompleted -= RealTimeCaptureManager_CaptureCompositeBulkReplacementCompleted;
                _RealTimeCaptureManager.RealTimeManager.RealTimeCurrentPollingChanged -= RealTimeManager_RealTimeCurrentPollingChanged;
            }

            _RealTimeCaptureManager = realTimeCaptureManager;

            _RealTimeCaptureManager.CaptureCompositeAdded += RealTimeCaptureManager_CaptureCompositeAdded;
            _RealTimeCaptureManager.CaptureCompositeDeleted += RealTimeCaptureManager_CaptureCompositeDeleted;
            _RealTimeCaptureManager.CaptureCompositeBulkReplacementUpcoming += RealTimeCaptureManager_CaptureCompositeBulkReplacementUpcoming;
            _RealTimeCaptureManager.CaptureCompositeBulkReplacementCompleted += RealTimeCaptureManager_CaptureCompositeBulkReplacementCompleted;
            _RealTimeCaptureManager.RealTimeManager.RealTimeCurrentPollingChanged += RealTimeManager_RealTimeCurrentPollingChanged;

            _SingleCapturePanelHeight = singleCapturePanelHeight;
            _CurveLabelBorderStyle = curveLabelBorderStyle;

            // One wheel notch or one scroll click moves by one row height. With a height of 40, a
            // delta of 120 becomes 40.
            pnlCurveList.MouseWheelDetent = _SingleCapturePanelHeight;
            _VerticalScrollBarDecorator.SingleClickScrollAmount = _SingleCapturePanelHeight;
            RefreshViewDeleteButtonEnable();

            _VerticalScrollBarDecorator.Decorate();

            // These header positions replace the designer's 4, 71 and 219, to line up with rows
            // that call MinimizeHorizontalWhitespace.
            if (_UseCloseHorizontalSpacing)
            {
                lblViewHeader.Left = 0;
                lblCurveHeader.Left = 50;
                lblDeleteHeader.Left = 164;
            }

            // Must run last, because AddCaptureCurveToList reads the row height, the spacing flag
            // and the border style set above.
            LoadCaptureCurveList();
        }

        private PFSToolTip ToolTip
        {
            get
            {
                if (m_toolTip == null)
                {
                    m_toolTip = PFSToolTip.CreateToolTip(this);
                }
                return m_toolTip;
            }
        }

        public bool AlternateBackgroundColorsEnabled
        {
            get { return _AlternateBackgroundColorsEnabled; }
            set { _AlternateBackgroundColorsEnabled = value; }
        }

        /// <summary>
        /// Height taken by the headers and buttons outside the list. With the designer sizes it is
        /// 122 - 71 = 51.
        /// </summary>
        public int NonListRequiredHeight
        {
            get { return Height - pnlCurveList.Height; }
        }
        
        /// <summary>
        /// The manager's events are unhooked here so that the manager stops calling handlers on a
        /// disposed control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }

                if (m_toolTip != null)
                {
                    m_toolTip.Dispose();
                }

                if (_VerticalScrollBarDecorator != null)
                {
                    // UnDecorate runs before Dispose. The field is then set to null so the block
                    // runs only once.
                    _VerticalScrollBarDecorator.UnDecorate();
                    _VerticalScrollBarDecorator.Dispose();
                    _VerticalScrollBarDecorator = null;
                }

                if (_RealTimeCaptureManager != null)
                {
                    _RealTimeCaptureManager.CaptureCompositeAdded -= RealTimeCaptureManager_CaptureCompositeAdded;
                    _RealTimeCaptureManager.CaptureCompositeDeleted -= RealTimeCaptureManager_CaptureCompositeDeleted;
                    _RealTimeCaptureManager.CaptureCompositeBulkReplacementUpcoming -= RealTimeCaptureManager_CaptureCompositeBulkReplacementUpcoming;
                    _RealTimeCaptureManager.CaptureCompositeBulkReplacementCompleted -= RealTimeCaptureManager_CaptureCompositeBulkReplacementCompleted;
                    _RealTimeCaptureManager.RealTimeManager.RealTimeCurrentPollingChanged -= RealTimeManager_RealTimeCurrentPollingChanged;
                }
            }

            base.Dispose(disposing);
        }

        #region RealTimeCaptureManager Event Handlers

        private void RealTimeCaptureManager_CaptureCompositeAdded(object sender, CaptureCompositeTransactionEventArgs e)
        {
            AddCaptureCurveToList(e.RealTimeCaptureCompositeData);
        }

        /// <summary>
        /// Searches linearly for the row whose CurveID matches, and casts every child to
        /// SingleCaptureCurvePanel. Handlers are removed before the row goes. If nothing matches,
        /// index ends equal to count and the recolor loop below does nothing.
        /// </summary>
        private void RealTimeCaptureManager_CaptureCompositeDeleted(object sender, CaptureCompositeTransactionEventArgs e)
        {
            int count = pnlCurveList.Controls.Count;

            int index;
            // find and remove the panel the captureComposite belongs to
            for (index = 0; index < count; index++)
            {
                SingleCaptureCurvePanel curvePanel = (SingleCaptureCurvePanel)pnlCurveList.Controls[index];

                if (curvePanel.CurveID == e.RealTimeCaptureCompositeData.ID)
                {
                    curvePanel.PanelScrolled -= CurvePanel_PanelScrolled;
                    curvePanel.DeleteRequested -= SingleCaptureCurvePanel_DeleteRequested;
                    pnlCurveList.Controls.RemoveAt(index);
                    break;
                }
            }

            if (AlternateBackgroundColorsEnabled)
            {
                // update the background color of all panels after removing the panel (the domino effect) 
                count = pnlCurveList.Controls.Count;
                // Starts at the removed row's index, because rows before it keep their parity.
                // Example: removing row 1 of 4 moves the old rows 2 and 3 to indexes 1 and 2, so
                // they swap colors.
                for (; index < count; index++)
                {
                    pnlCurveList.Controls[index].BackColor = GetItemBackgroundColor(index);
                }
            }
        }

        private void RealTimeCaptureManager_CaptureCompositeBulkReplacementUpcoming(object sender, EventArgs e)
        {
            // Layout is held back until the completed event, so the whole batch is laid out once.
            pnlCurveList.SuspendLayout();
            // we are about to manually scroll the panel, so we need to turn this off
            // otherwise, manual scroll would reset every time a new auto-scroll is generated
            // https://msdn.microsoft.com/en-us/library/system.windows.forms.scrollablecontrol.autoscrollposition(v=vs.110).aspx
            pnlCurveList.AutoScroll = false;
        }

        private void RealTimeCaptureManager_CaptureCompositeBulkReplacementCompleted(object sender, EventArgs e)
        {
            // Layout resumes before autoscroll is turned back on, so the replaced rows are laid
            // out with autoscroll still off.
            pnlCurveList.ResumeLayout();
            // turn back on autoscroll so that panel will scroll to new additions
            pnlCurveList.AutoScroll = true;
        }

        private void RealTimeManager_RealTimeCurrentPollingChanged(object sender, EventArgs e)
        {
            RefreshViewDeleteButtonEnable();
        }

        #endregion

        private void RefreshViewDeleteButtonEnable()
        {
        }

        /// <summary>
        /// Clears and rebuilds every row from the manager's collection, with this control's layout
        /// suspended during the rebuild.
        /// </summary>
        private void LoadCaptureCurveList()
        {
            SuspendLayout();

            this.pnlCurveList.Controls.Clear();
            foreach (RealTimeCaptureCompositeData data in _RealTimeCaptureManager.CompositeDataCollection)
            {
                AddCaptureCurveToList(data);
            }
            ResumeLayout(true);
        }

        /// <summary>
        /// Read only when a row is created, so a change affects only rows added later. The
        /// constructor sets it to Right.
        /// </summary>
        public Side CrosTransmitterSide { get; set; }

        private void AddCaptureCurveToList(RealTimeCaptureCompositeData data)
        {
            SingleCaptureCurvePanel panel = new SingleCaptureCurvePanel(data, ToolTip);
            panel.HideDataIndicatorForSide(CrosTransmitterSide);

            // Width starts at the list's width. Docking to the top keeps each row stretched across
            // the list while the height stays at the row height.
            panel.Size = new Size(pnlCurveList.Width, _SingleCapturePanelHeight);

            if (_UseCloseHorizontalSpacing)
            {
                panel.MinimizeHorizontalWhitespace();
            }

            panel.CurveLabelBorderStyle = _CurveLabelBorderStyle;
            panel.Dock = DockStyle.Top;
            panel.TabStop = false;
            if (AlternateBackgroundColorsEnabled)
            {
                // The count before Add equals the new row's index, so the colors keep alternating
                // by position.
                panel.BackColor = GetItemBackgroundColor(pnlCurveList.Controls.Count);
            }

            pnlCurveList.Controls.Add(panel);
            // Handlers are added after the row joins the list. The delete handler removes them
            // again.
            panel.DeleteRequested += SingleCaptureCurvePanel_DeleteRequested;
            panel.PanelScrolled += CurvePanel_PanelScrolled;
        }

        private readonly Color evenCaptureItemBackgroundColor = Color.FromArgb(250, 200, 159);
        private readonly Color oddCaptureItemBackgroundColor = Color.LightGray;

        /// <summary>
        /// Even indexes 0, 2, 4 get the first color and odd indexes get light gray.
        /// </summary>
        private Color GetItemBackgroundColor(int index)
        {
            if (index % 2 == 0)
            {
                return evenCaptureItemBackgroundColor;
            }
            else
            {
                return oddCaptureItemBackgroundColor;
            }
        }

        /// <summary>
        /// Only forwards the request. The row leaves the list only when the manager raises
        /// CaptureCompositeDeleted.
        /// </summary>
        private void SingleCaptureCurvePanel_DeleteRequested(object sender, CaptureCompositeTransactionEventArgs e)
        {
            _RealTimeCaptureManager.DeleteCaptureCurve(e.RealTimeCaptureCompositeData);
        }

        /// <summary>
        /// A row scrolled the list itself, so the scroll bar's value is refreshed to match.
        /// </summary>
        private void CurvePanel_PanelScrolled(object sender, EventArgs e)
        {
            _VerticalScrollBarDecorator.RecalculateScrollBarValue();
        }

        private void pnlCurveList_MouseWheel(object sender, MouseEventArgs e)
        {
            // since mouse wheel is handled automatically, we need to use BeginInvoke to handle this event after the automatic operation completes
            this.BeginInvoke(new MethodInvoker(() => _VerticalScrollBarDecorator.RecalculateScrollBarValue()));
        }

        private void btnDeleteAll_Click(object sender, EventArgs e)
        {
            // Rows are not removed here. They go one by one through the manager's delete events.
            _RealTimeCaptureManager.DeleteAllCaptureCurves();
        }

        private void btnViewAll_Click(object sender, EventArgs e)
        {
            // Hands off to the manager and does not touch the list.
            _RealTimeCaptureManager.ViewAllCaptureCurves();
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ControlTheme controlTheme = new ControlTheme();
            ControlTheme controlTheme2 = new ControlTheme();
            ControlTheme controlTheme3 = new ControlTheme();
            RoundButtonControlTheme roundButtonControlTheme = new RoundButtonControlTheme();
            RoundButtonControlTheme roundButtonControlTheme2 = new RoundButtonControlTheme();
            ControlTheme controlTheme4 = new ControlTheme();
            this.resourceContextPicker = new ResourceContextChooser(components);
            this.controlThemeProvider = new ControlThemeProvider(components);
            this.lblDeleteHeader = new AntiAliasLabel();
            this.lblCurveHeader = new AntiAliasLabel();
            this.lblViewHeader = new AntiAliasLabel();
            this.btnDeleteAll = new RoundButton();
            this.btnViewAll = new RoundButton();
            this.pnlCurveList = new CaptureCurvesScrollablePanel();
            ((ISupportInitialize)this.btnDeleteAll).BeginInit();
            ((ISupportInitialize)this.btnViewAll).BeginInit();
            this.SuspendLayout();
            this.lblDeleteHeader.AutoSize = true;
            this.lblDeleteHeader.DisabledTextColor = Color.Empty;
            this.lblDeleteHeader.HighlightBackColor = Color.White;
            this.lblDeleteHeader.HighlightBorderColor = Color.Black;
            this.lblDeleteHeader.HighlightText = false;
            this.lblDeleteHeader.Location = new Point(219, 4);
            this.lblDeleteHeader.Name = "lblDeleteHeader";
            this.lblDeleteHeader.Size = new Size(45, 17);
            this.lblDeleteHeader.TabIndex = 7;
            controlTheme.Font = new ThemeFont?(ThemeFont.Arial11);
            controlTheme.Text = new InspireStringKeys?(InspireStringKeys.DeleteCapture1639778);
            this.controlThemeProvider.SetTheme(this.lblDeleteHeader, controlTheme);
            this.lblCurveHeader.AutoSize = true;
            this.lblCurveHeader.DisabledTextColor = Color.Empty;
            this.lblCurveHeader.HighlightBackColor = Color.White;
            this.lblCurveHeader.HighlightBorderColor = Color.Black;
            this.lblCurveHeader.HighlightText = false;
            this.lblCurveHeader.Location = new Point(71, 4);
            this.lblCurveHeader.Name = "lblCurveHeader";
            this.lblCurveHeader.Size = new Size(76, 17);
            this.lblCurveHeader.TabIndex = 6;
            controlTheme2.Font = new ThemeFont?(ThemeFont.Arial11);
            controlTheme2.Text = new InspireStringKeys?(InspireStringKeys.CurveCapture1639292);
            this.controlThemeProvider.SetTheme(this.lblCurveHeader, controlTheme2);
            this.lblViewHeader.AutoSize = true;
            this.lblViewHeader.DisabledTextColor = Color.Empty;
            this.lblViewHeader.ForeColor = Color.FromArgb(88, 89, 91);
            this.lblViewHeader.HighlightBackColor = Color.White;
            this.lblViewHeader.HighlightBorderColor = Color.Black;
            this.lblViewHeader.HighlightText = false;
            this.lblViewHeader.Location = new Point(4, 4);
            this.lblViewHeader.Name = "lblViewHeader";
            this.lblViewHeader.Size = new Size(36, 17);
            this.lblViewHeader.TabIndex = 5;
            controlTheme3.Font = new ThemeFont?(ThemeFont.Arial11);
            controlTheme3.Text = new InspireStringKeys?(InspireStringKeys.ViewCapture1639293);
            this.controlThemeProvider.SetTheme(this.lblViewHeader, controlTheme3);
            int idx = InspireView.Is120DPI ? 20 : 0;
            this.btnDeleteAll.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
            this.btnDeleteAll.BackColor = Color.Transparent;
            this.btnDeleteAll.Location = new Point(172 - idx, 94);
            this.btnDeleteAll.Margin = new Padding(3, 2, 3, 2);
            this.btnDeleteAll.Name = "btnDeleteAll";
            this.btnDeleteAll.Size = new Size(90 + idx, 24);
            this.btnDeleteAll.TabIndex = 4;
            roundButtonControlTheme.RoundButtonTheme = new RoundButtonTheme?(RoundButtonTheme.LeftCornerWideBottomLeftRounded_GoldenrodFont12);
            roundButtonControlTheme.Text = new InspireStringKeys?(InspireStringKeys.ruidDelete1639297);
            this.controlThemeProvider.SetTheme(this.btnDeleteAll, roundButtonControlTheme);
            this.btnDeleteAll.UseVisualStyleBackColor = true;
            this.btnDeleteAll.Click += new EventHandler(this.btnDeleteAll_Click);
            this.btnViewAll.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
            this.btnViewAll.BackColor = Color.Transparent;
            this.btnViewAll.Location = new Point(2, 94);
            this.btnViewAll.Margin = new Padding(3, 2, 3, 2);
            this.btnViewAll.Name = "btnViewAll";
            this.btnViewAll.Size = new Size(90 + idx, 24);
            this.btnViewAll.TabIndex = 3;
            roundButtonControlTheme2.RoundButtonTheme = new RoundButtonTheme?(RoundButtonTheme.LeftCornerWideBottomLeftRounded_GoldenrodFont12);
            roundButtonControlTheme2.Text = new InspireStringKeys?(InspireStringKeys.ruidView1639294);
            this.controlThemeProvider.SetTheme(this.btnViewAll, roundButtonControlTheme2);
            this.btnViewAll.UseVisualStyleBackColor = true;
            this.btnViewAll.Click += new EventHandler(this.btnViewAll_Click);
            this.pnlCurveList.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            this.pnlCurveList.AutoScroll = true;
            this.pnlCurveList.BackColor = Color.Transparent;
            this.pnlCurveList.Font = new Font("Arial", 9f);
            this.pnlCurveList.Location = new Point(0, 20);
            this.pnlCurveList.Margin = new Padding(0);
            this.pnlCurveList.Name = "pnlCurveList";
            this.pnlCurveList.Size = new Size(265, 71);
            this.pnlCurveList.TabIndex = 8;
            
            this.AutoScaleMode = AutoScaleMode.None;

            this.Controls.Add(this.btnDeleteAll);
            this.Controls.Add(this.pnlCurveList);
            this.Controls.Add(this.btnViewAll);
            this.Controls.Add(this.lblDeleteHeader);
            this.Controls.Add(this.lblCurveHeader);
            this.Controls.Add(this.lblViewHeader);

            this.DoubleBuffered = true;
            this.Name = "RealTimeCaptureCurvesPanel";
            this.Size = new Size(265, 122);
            controlTheme4.ForeColor = new ThemeColor?(ThemeColor.BaseWhite);
            this.controlThemeProvider.SetTheme(this, controlTheme4);
            ((ISupportInitialize)this.btnDeleteAll).EndInit();
            ((ISupportInitialize)this.btnViewAll).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components;
        private ResourceContextChooser resourceContextPicker;
        private ControlThemeProvider controlThemeProvider;
        private AntiAliasLabel lblViewHeader;
        private AntiAliasLabel lblCurveHeader;
        private AntiAliasLabel lblDeleteHeader;
        /// <summary>
        /// It is the custom panel type, so the row-height wheel step set in Initialize applies to
        /// this list.
        /// </summary>
        private CaptureCurvesScrollablePanel pnlCurveList;
        private RoundButton btnDeleteAll;
        private RoundButton btnViewAll;
        #endregion
    }
}
