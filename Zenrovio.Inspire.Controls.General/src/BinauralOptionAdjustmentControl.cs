/*
 * Shows one option adjustment per ear as two docked child controls and keeps them in step.
 * BindToAdjustment gives RightAdjustment and LeftAdjustment to the children. After that, label
 * clicks, user-driven position changes and label enable states are passed between the two sides.
 * The children's PreAdjust and PostAdjust events become undo transaction begin and end events on
 * this control. m_combinedMode decides whether the two sides are mirrored and which tooltips they
 * show.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Shared.Controls.Widgets;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Zenrovio.Inspire.Controls.General
{
    public class BinauralOptionAdjustmentControl : GenericBinauralAdjustmentControl
    {
        private MonauralOptionAdjustmentControl m_rightOptionAdjustmentControl;
        private MonauralOptionAdjustmentControl m_leftOptionAdjustmentControl;
        /// <summary>
        /// Starts true. When false, position changes are no longer mirrored across sides, and undo
        /// events are forwarded only in the side-less, description-less case.
        /// </summary>
        private bool m_combinedMode = true;
        /// <summary>
        /// Backing value for the AutoSize override, because the setter also passes the value to the
        /// left child.
        /// </summary>
        private bool _AutoSize;

        public BinauralOptionAdjustmentControl()
        {
            // Lets the control paint itself over a transparent background before the children are
            // created.
            SetStyle(ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
            this.BackColor = Color.Transparent;
            InitializeComponent();
        }

        /// <summary>
        /// Reads from the right child only; the setter writes both children so they stay equal.
        /// </summary>
        public Boolean UseSmallFonts
        {
            get { return m_rightOptionAdjustmentControl.UseSmallFonts; }
            set
            {
                m_rightOptionAdjustmentControl.UseSmallFonts = value;
                m_leftOptionAdjustmentControl.UseSmallFonts = value;
            }
        }
        /// <summary>
        /// Only the right child hides its adjustment labels and gets a fixed width of 17. Handlers
        /// wired here stay attached for the control's lifetime, while LabelsRefreshed is attached
        /// in BindToAdjustment.
        /// </summary>
        private void InitializeComponent()
        {
            using (new LayoutSentry(this, true))
            {
                m_rightOptionAdjustmentControl = new MonauralOptionAdjustmentControl();
                m_leftOptionAdjustmentControl = new MonauralOptionAdjustmentControl();
                // 
                // rightOptionAdjustment
                // 
                this.m_rightOptionAdjustmentControl.Name = "rightOptionAdjustment";
                m_rightOptionAdjustmentControl.ShowAdjustmentLabels = false;
                this.m_rightOptionAdjustmentControl.TabIndex = 0;
                this.m_rightOptionAdjustmentControl.Width = 17;
                this.m_rightOptionAdjustmentControl.Dock = DockStyle.Left;
                this.m_rightOptionAdjustmentControl.Side = Side.Right;
                // 
                // leftOptionAdjustment
                // 
                this.m_leftOptionAdjustmentControl.Name = "leftOptionAdjustment";
                this.m_leftOptionAdjustmentControl.TabIndex = 1;
                this.m_leftOptionAdjustmentControl.Dock = DockStyle.Left;
                this.m_leftOptionAdjustmentControl.Side = Side.Left;
                // 
                // OptionBinauralAdjustment
                // 
                Controls.Add(m_leftOptionAdjustmentControl);
                Controls.Add(m_rightOptionAdjustmentControl);

                m_leftOptionAdjustmentControl.SizeChanged += LeftOptionAdjustmentControl_SizeChanged;

                m_rightOptionAdjustmentControl.LabelClicked += OptionAdjustmentControl_LabelClicked;
                m_leftOptionAdjustmentControl.LabelClicked += OptionAdjustmentControl_LabelClicked;

                m_rightOptionAdjustmentControl.PreAdjust += m_rightOptionAdjustmentControl_PreAdjust;
                m_leftOptionAdjustmentControl.PreAdjust += m_leftOptionAdjustmentControl_PreAdjust;

                m_rightOptionAdjustmentControl.PostAdjust += m_rightOptionAdjustmentControl_PostAdjust;
                m_leftOptionAdjustmentControl.PostAdjust += m_leftOptionAdjustmentControl_PostAdjust;
            }

        }

        /// <summary>
        /// An event with Side.None and an empty description is always turned into a binaural end
        /// using BinauralAdjustment.UndoText. Any other event is forwarded unchanged, but only in
        /// combined mode. For example, a Side.Left event with a description raises nothing when
        /// CombinedMode is false.
        /// </summary>
        void m_leftOptionAdjustmentControl_PostAdjust(object sender, CompositeUndoEventArgs e)
        {
            if ((e.Side == Side.None) && e.Description == string.Empty)
                OnUndoCompositeTransactionEnd(new CompositeUndoEventArgs(BinauralAdjustment.UndoText, Side.Binaural));
            else
                if (m_combinedMode)
                    OnUndoCompositeTransactionEnd(e);
        }

        void m_rightOptionAdjustmentControl_PostAdjust(object sender, CompositeUndoEventArgs e)
        {
            if ((e.Side == Side.None) && e.Description == string.Empty)
                OnUndoCompositeTransactionEnd(new CompositeUndoEventArgs(BinauralAdjustment.UndoText, Side.Binaural));
            else
                if (m_combinedMode)
                    OnUndoCompositeTransactionEnd(e);

        }

        /// <summary>
        /// Same rule as the PostAdjust handlers, but raises the transaction begin, so the begin and
        /// end events are filtered alike.
        /// </summary>
        void m_leftOptionAdjustmentControl_PreAdjust(object sender, CompositeUndoEventArgs e)
        {
            if ((e.Side == Side.None) && e.Description == string.Empty)
                OnUndoCompositeTransactionBegin(new CompositeUndoEventArgs(BinauralAdjustment.UndoText, Side.Binaural));
            else
                if (m_combinedMode)
                    OnUndoCompositeTransactionBegin(e);
        }

        void m_rightOptionAdjustmentControl_PreAdjust(object sender, CompositeUndoEventArgs e)
        {
            if ((e.Side == Side.None) && e.Description == string.Empty)
                OnUndoCompositeTransactionBegin(new CompositeUndoEventArgs(BinauralAdjustment.UndoText, Side.Binaural));
            else
                if (m_combinedMode)
                    OnUndoCompositeTransactionBegin(e);
        }

        /// <summary>
        /// The base runs first, before the side adjustments are used. LabelsRefreshed is attached
        /// before the children receive their adjustments, so a refresh raised by that assignment
        /// reaches the merge handler. Tooltips are set last, once the adjustments are in place.
        /// </summary>
        protected override void BindToAdjustment()
        {
            base.BindToAdjustment();

            RightAdjustment.PositionChangeAttempted += RightAdjustment_PositionChangeAttempted;
            LeftAdjustment.PositionChangeAttempted += LeftAdjustment_PositionChangeAttempted;
            m_rightOptionAdjustmentControl.LabelsRefreshed += OptionAdjustmentControl_LabelsRefreshed;
            m_leftOptionAdjustmentControl.LabelsRefreshed += OptionAdjustmentControl_LabelsRefreshed;
            m_rightOptionAdjustmentControl.Adjustment = RightAdjustment;
            m_leftOptionAdjustmentControl.Adjustment = LeftAdjustment;
            RefreshToolTips();
        }

        /// <summary>
        /// Detaches the handlers attached in BindToAdjustment. The children keep their assigned
        /// adjustments.
        /// </summary>
        protected override void UnbindFromAdjustment()
        {
            base.UnbindFromAdjustment();

            RightAdjustment.PositionChangeAttempted -= RightAdjustment_PositionChangeAttempted;
            LeftAdjustment.PositionChangeAttempted -= LeftAdjustment_PositionChangeAttempted;
            m_rightOptionAdjustmentControl.LabelsRefreshed -= OptionAdjustmentControl_LabelsRefreshed;
            m_leftOptionAdjustmentControl.LabelsRefreshed -= OptionAdjustmentControl_LabelsRefreshed;
        }

        private bool IsPositionEnabled(IAdjustment adjustment, int index)
        {
            // Needs both the whole adjustment enabled and the taper's flag for this index, so
            // index must lie within EnabledStates.
            return (adjustment.Enabled && adjustment.Taper.EnabledStates[index]);
        }

        /// <summary>
        /// Each side is checked on its own, and this happens whether or not combined mode is on.
        /// Clicking label 2 with both sides allowing it moves both to 2, and a force-disabled side
        /// is left alone. Position is written only when it differs.
        /// </summary>
        private void OptionAdjustmentControl_LabelClicked(object sender, OptionCheckedChangedEventArgs e)
        {
            if (Visible && e.Checked && IsPositionEnabled(LeftAdjustment, e.Index) &&
                !m_leftOptionAdjustmentControl.ForceAdjustmentDisabled)
                if (LeftAdjustment.Position != e.Index)
                    LeftAdjustment.Position = e.Index;
            if (Visible && e.Checked && IsPositionEnabled(RightAdjustment, e.Index) &&
                !m_rightOptionAdjustmentControl.ForceAdjustmentDisabled)
                if (RightAdjustment.Position != e.Index)
                    RightAdjustment.Position = e.Index;
        }

        private void OptionAdjustmentControl_LabelsRefreshed(object sender, LabelRefreshedEventArgs e)
        {
            // Null checks cover a refresh raised before both children exist.
            if (Visible && m_rightOptionAdjustmentControl != null && m_leftOptionAdjustmentControl != null)
                for (int i = 0; i < e.NumberOfPositions; i++)
                {
                    // A label stays enabled on both sides if either side enables it. For example,
                    // right enabling 0 and 1 and left enabling 1 and 2 gives 0, 1 and 2 on both.
                    Boolean enabled = m_rightOptionAdjustmentControl.IsLabelEnabled(i) || m_leftOptionAdjustmentControl.IsLabelEnabled(i);
                    m_rightOptionAdjustmentControl.SetLabelEnabled(i, enabled);
                    m_leftOptionAdjustmentControl.SetLabelEnabled(i, enabled);
                }
        }

        private void RightAdjustment_PositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // Mirrors only changes made during a user action in combined mode, so changes made in
            // code are not copied to the left side.
            if (Visible && m_combinedMode && DoingUserAction && !m_leftOptionAdjustmentControl.ForceAdjustmentDisabled &&
                IsPositionEnabled(LeftAdjustment, e.NewPosition))
                LeftAdjustment.Position = e.NewPosition;
        }

        private void LeftAdjustment_PositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // Same mirroring from the left side to the right side.
            if (Visible && m_combinedMode && DoingUserAction && !m_rightOptionAdjustmentControl.ForceAdjustmentDisabled &&
                IsPositionEnabled(RightAdjustment, e.NewPosition))
                RightAdjustment.Position = e.NewPosition;
        }

        public Boolean DoingUserAction
        {
            // True while either child reports a user action in progress.
            get { return m_rightOptionAdjustmentControl.DoingUserAction || m_leftOptionAdjustmentControl.DoingUserAction; }
        }

        public Boolean CombinedMode
        {
            get { return m_combinedMode; }
            set
            {
                m_combinedMode = value;
                // Tooltips depend on the mode, so they are rebuilt whenever it changes.
                RefreshToolTips();
            }
        }

        public Size RecommendedMinimumSize
        {
            get
            {
                // Height comes from the right child and the widths add up. A 17×100 right child
                // and a 60×120 left child give 77×100.
                Size recommendedMinimumSize = m_rightOptionAdjustmentControl.RecommendedMinimumSize;
                recommendedMinimumSize.Width += m_leftOptionAdjustmentControl.RecommendedMinimumSize.Width;
                return recommendedMinimumSize;
            }
        }

        public override bool AutoSize
        {
            get { return _AutoSize; }
            // Only the left child receives the value, since its SizeChanged event is what triggers
            // resizing this control.
            set { _AutoSize = value; m_leftOptionAdjustmentControl.AutoSize = value; }
        }

        public Boolean OverrideTaperEnabledIfPositionSelected
        {
            // Reads from the left child; the setter keeps both children equal.
            get { return m_leftOptionAdjustmentControl.OverrideTaperEnabledIfPositionSelected; }
            set
            {
                m_leftOptionAdjustmentControl.OverrideTaperEnabledIfPositionSelected = value;
                m_rightOptionAdjustmentControl.OverrideTaperEnabledIfPositionSelected = value;
            }
        }

        void LeftOptionAdjustmentControl_SizeChanged(object sender, EventArgs e)
        {
            // Resizes the whole control to fit both children whenever the left child changes size
            // while AutoSize is on.
            if (AutoSize)
                Size = RecommendedMinimumSize;
        }

        public void ForceAdjustmentDisabled(Side side, Boolean forceDisabled)
        {
            // Binaural affects both children. Any side other than Left, Right or Binaural changes
            // nothing.
            if (side == Side.Left || side == Side.Binaural)
                m_leftOptionAdjustmentControl.ForceAdjustmentDisabled = forceDisabled;
            if (side == Side.Right || side == Side.Binaural)
                m_rightOptionAdjustmentControl.ForceAdjustmentDisabled = forceDisabled;
        }

        private void RefreshToolTips()
        {
            if (CombinedMode)
            {
                m_rightOptionAdjustmentControl.SetToolTipText(Adjustment.ToolTipTextBase, Side.Binaural);
                m_leftOptionAdjustmentControl.SetToolTipText(Adjustment.ToolTipTextBase, Side.Binaural);
            }
            else
            {
                m_rightOptionAdjustmentControl.SetToolTipText(Adjustment.ToolTipTextBase, Side.Right);
                m_leftOptionAdjustmentControl.SetToolTipText(Adjustment.ToolTipTextBase, Side.Left);
                // In separate mode the left child's AntiAliasLabel tooltips still use the binaural
                // text, on top of its left-side text.
                m_leftOptionAdjustmentControl.SetToolTipText(typeof(AntiAliasLabel), Adjustment.ToolTipTextBase, Side.Binaural);
            }
        }
    }
}
