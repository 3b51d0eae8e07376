// The one-ear counterpart of ExpandingBinauralChannelAdjustmentControl (Zenrovio.Inspire.Main's channel adjustment controller): the loud
// and soft gain of one channel on a dual-thumb track bar.
using System;
using System.Drawing;
using System.Windows.Forms;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Shared.Controls.Widgets;

namespace Zenrovio.Inspire.Controls.General
{
    /// <summary>
    /// The top thumb sets the loud gain (GLoud), the bottom thumb the soft gain (GSoft) and dragging the filled bar
    /// moves both together, as the binaural control does for each ear; each drag is one undo transaction. The loud
    /// and soft values are shown above and below the bar.
    /// </summary>
    public class MonauralChannelAdjustmentControl : ChannelAdjustmentControl<LoudSoftPushableCombinedAdjustment>
    {
        private readonly DualThumbTrackBar dualThumbTrackBar = new DualThumbTrackBar();
        private readonly AntiAliasLabel loudLabel = new AntiAliasLabel();
        private readonly AntiAliasLabel softLabel = new AntiAliasLabel();
        /// <summary>
        /// A value of -1 means no drag is in progress. BeginTrack stores the dragged adjustment's
        /// starting position here, and EndTrack compares against it to word the undo text.
        /// </summary>
        private int beginTrackPosition = -1;

        public MonauralChannelAdjustmentControl()
        {
            SuspendLayout();
            loudLabel.Dock = DockStyle.Top;
            softLabel.Dock = DockStyle.Bottom;
            foreach (AntiAliasLabel label in new[] { loudLabel, softLabel })
            {
                label.AutoSize = false;
                label.Height = 16;
                label.TextAlign = ContentAlignment.MiddleCenter;
                label.BackColor = Color.Transparent;
            }
            // The fill control goes in first, which puts it at the front of the z-order; WinForms
            // docks that control last, so the bar takes the space left between the top and bottom
            // labels.
            dualThumbTrackBar.Dock = DockStyle.Fill;
            Controls.Add(dualThumbTrackBar);
            Controls.Add(loudLabel);
            Controls.Add(softLabel);
            ResumeLayout(false);

            // Each drag is opened and closed on the same adjustment, so its undo text compares one
            // adjustment's start and end positions.
            dualThumbTrackBar.TopThumbBeginTrack += (sender, e) => BeginTrack(LoudAdjustment);
            dualThumbTrackBar.TopThumbScroll += DualThumbTrackBar_TopThumbScroll;
            dualThumbTrackBar.TopThumbEndTrack += (sender, e) => EndTrack(LoudAdjustment);
            dualThumbTrackBar.BottomThumbBeginTrack += (sender, e) => BeginTrack(SoftAdjustment);
            dualThumbTrackBar.BottomThumbScroll += DualThumbTrackBar_BottomThumbScroll;
            dualThumbTrackBar.BottomThumbEndTrack += (sender, e) => EndTrack(SoftAdjustment);
            // A drag of the filled bar is tracked on the loud adjustment, because its scroll
            // handler derives the move from the top thumb.
            dualThumbTrackBar.FilledCenterBarBeginTrack += (sender, e) => BeginTrack(LoudAdjustment);
            dualThumbTrackBar.FilledCenterBarScroll += DualThumbTrackBar_FilledCenterBarScroll;
            dualThumbTrackBar.FilledCenterBarEndTrack += (sender, e) => EndTrack(LoudAdjustment);
            ManageAdjustmentSelections(dualThumbTrackBar, Side.None);
        }

        private IAdjustment LoudAdjustment
        {
            // Returns null when no adjustment is bound or when the "GLoud" entry is not an
            // IAdjustment.
            get { return Adjustment == null ? null : Adjustment.Adjustments["GLoud"] as IAdjustment; }
        }

        private IAdjustment SoftAdjustment
        {
            get { return Adjustment == null ? null : Adjustment.Adjustments["GSoft"] as IAdjustment; }
        }

        protected override void BindToAdjustment()
        {
            base.BindToAdjustment();
            // The thumb values run opposite to the positions (position = Taper.Count - 1 - value), as in the binaural control.
            dualThumbTrackBar.TopThumbMinimum = 0;
            // The range is the taper's index range; a taper of 41 entries gives thumb values 0 to
            // 40.
            dualThumbTrackBar.TopThumbMaximum = LoudAdjustment.Taper.Count - 1;
            dualThumbTrackBar.BottomThumbMinimum = 0;
            dualThumbTrackBar.BottomThumbMaximum = SoftAdjustment.Taper.Count - 1;
            // These subscriptions resync the thumbs and labels after any position or text change,
            // and UnbindFromAdjustment detaches the same four handlers.
            LoudAdjustment.PositionChangeAttempted += Adjustment_PositionChangeAttempted;
            SoftAdjustment.PositionChangeAttempted += Adjustment_PositionChangeAttempted;
            LoudAdjustment.PerformanceStringChanged += Adjustment_PerformanceStringChanged;
            SoftAdjustment.PerformanceStringChanged += Adjustment_PerformanceStringChanged;
            SetToolTip(Adjustment);
            // Performs the initial sync so the bar shows the bound positions before any event
            // arrives.
            RefreshControl();
        }

        protected override void UnbindFromAdjustment()
        {
            base.UnbindFromAdjustment();
            LoudAdjustment.PositionChangeAttempted -= Adjustment_PositionChangeAttempted;
            SoftAdjustment.PositionChangeAttempted -= Adjustment_PositionChangeAttempted;
            LoudAdjustment.PerformanceStringChanged -= Adjustment_PerformanceStringChanged;
            SoftAdjustment.PerformanceStringChanged -= Adjustment_PerformanceStringChanged;
        }

        private void RefreshControl()
        {
            // With 41 taper entries, position 10 gives thumb value 30, and position 0 gives 40.
            dualThumbTrackBar.TopThumbValue = LoudAdjustment.Taper.Count - 1 - LoudAdjustment.Position;
            dualThumbTrackBar.BottomThumbValue = SoftAdjustment.Taper.Count - 1 - SoftAdjustment.Position;
            loudLabel.Text = LoudAdjustment.PerformanceString;
            softLabel.Text = SoftAdjustment.PerformanceString;
        }

        private void Adjustment_PositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            RefreshControl();
        }

        private void Adjustment_PerformanceStringChanged(object sender, EventArgs e)
        {
            RefreshControl();
        }

        private void DualThumbTrackBar_TopThumbScroll(object sender, EventArgs e)
        {
            // This inverts the thumb mapping: thumb value 30 with 41 entries gives position 10.
            int position = LoudAdjustment.Taper.Count - 1 - dualThumbTrackBar.TopThumbValue;
            // Scroll events that leave the thumb on the same step write nothing to the adjustment.
            if (Adjustment.LoudPosition != position)
            {
                Adjustment.LoudPosition = position;
            }
        }

        private void DualThumbTrackBar_BottomThumbScroll(object sender, EventArgs e)
        {
            int position = SoftAdjustment.Taper.Count - 1 - dualThumbTrackBar.BottomThumbValue;
            if (Adjustment.SoftPosition != position)
            {
                Adjustment.SoftPosition = position;
            }
        }

        /// <summary>Moves loud and soft together by the loud thumb's change; a lower position is more gain.</summary>
        private void DualThumbTrackBar_FilledCenterBarScroll(object sender, EventArgs e)
        {
            // The difference is the loud position implied by the top thumb minus the current loud
            // position. With 41 entries, moving the top thumb from 30 to 33 implies position 7
            // against the current 10, so the difference is -3 and Increment(3) runs.
            int difference = (LoudAdjustment.Taper.Count - 1 - dualThumbTrackBar.TopThumbValue) - Adjustment.LoudPosition;
            if (difference < 0)
            {
                Adjustment.Increment(-difference);
            }
            else if (difference > 0)
            {
                Adjustment.Decrement(difference);
            }
            // This resets both thumbs and both labels from the positions the adjustment actually
            // reached, so the bottom thumb follows the combined move and the top thumb snaps to
            // the real position.
            RefreshControl();
        }

        private void BeginTrack(IAdjustment adjustment)
        {
            beginTrackPosition = adjustment.Position;
            OnUndoCompositeTransactionBegin(new CompositeUndoEventArgs(Adjustment.UndoText));
        }

        private void EndTrack(IAdjustment adjustment)
        {
            // The text says LowerLoud if the position ended below where it started. Otherwise,
            // including when nothing moved, it says RaiseLoud, and the loud keys are used for the
            // soft thumb too.
            string direction = AudiologyTranslator.GetString(beginTrackPosition > adjustment.Position
                ? InspireStringEnums.AudiologyStringKeys.LowerLoud
                : InspireStringEnums.AudiologyStringKeys.RaiseLoud);
            // The end text is the begin text's undo label with the direction appended after " : ".
            OnUndoCompositeTransactionEnd(new CompositeUndoEventArgs(Adjustment.UndoText + " : " + direction));
            // This clears the stored start so a stale value is not used outside a drag.
            beginTrackPosition = -1;
        }
    }
}
