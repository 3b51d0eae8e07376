/*
 * Links a left and a right monaural adjustment control so that a change on either ear can be
 * mirrored to the other. Each control's composite undo begin and end events create and then finish
 * a DoubleMonauralAdjustment, with the edited control as the changing side. This happens only when
 * the applyChangesBinaurally callback returns true at the moment the event fires.
 */
using Zenrovio.Inspire.Controls.General;

namespace Zenrovio.Inspire.Main
{
    public class DoubleMonauralAdjustmentControlBinder
    {
        /// <summary>
        /// The callback is called again at both the begin and the end of each transaction; its
        /// result is not cached.
        /// </summary>
        public delegate bool ApplyChangesBinaurally();

        private readonly GenericMonauralAdjustmentControl left;
        private readonly GenericMonauralAdjustmentControl right;
        private readonly ApplyChangesBinaurally applyChangesBinaurally;
        private readonly bool relative;

        /// <summary>
        /// This holds the pairing between a begin and its end. Because one field is shared by both
        /// controls, a begin on one side replaces any pairing still open from the other side.
        /// </summary>
        private DoubleMonauralAdjustment _CurrentDoubleMonauralAdjustment;

        public DoubleMonauralAdjustmentControlBinder(GenericMonauralAdjustmentControl left, GenericMonauralAdjustmentControl right, ApplyChangesBinaurally applyChangesBinaurally, bool relative)
        {

            this.left = left;
            this.right = right;
            this.applyChangesBinaurally = applyChangesBinaurally;
            this.relative = relative;

            right.UndoCompositeTransactionBegin += right_UndoCompositeTransactionBegin;
            right.UndoCompositeTransactionEnd += right_UndoCompositeTransactionEnd;
            left.UndoCompositeTransactionBegin += left_UndoCompositeTransactionBegin;
            left.UndoCompositeTransactionEnd += left_UndoCompositeTransactionEnd;

        }

        private void right_UndoCompositeTransactionBegin(object sender, CompositeUndoEventArgs e)
        {
            if (applyChangesBinaurally())
            {
                // Right is the changing side here and left is the side that follows; a null left
                // adjustment makes Begin and End do nothing.
                _CurrentDoubleMonauralAdjustment = new DoubleMonauralAdjustment(right.Adjustment, left.Adjustment, relative);
                _CurrentDoubleMonauralAdjustment.Begin();
            }
        }

        private void right_UndoCompositeTransactionEnd(object sender, CompositeUndoEventArgs e)
        {
            if (applyChangesBinaurally())
            {
                _CurrentDoubleMonauralAdjustment.End();
                // Cleared after End, so the next begin always starts a fresh adjustment with a
                // newly captured offset.
                _CurrentDoubleMonauralAdjustment = null;
            }
        }

        private void left_UndoCompositeTransactionBegin(object sender, CompositeUndoEventArgs e)
        {
            if (applyChangesBinaurally())
            {
                // Left is the changing side here and right is the side that follows.
                _CurrentDoubleMonauralAdjustment = new DoubleMonauralAdjustment(left.Adjustment, right.Adjustment, relative);
                _CurrentDoubleMonauralAdjustment.Begin();
            }
        }

        private void left_UndoCompositeTransactionEnd(object sender, CompositeUndoEventArgs e)
        {
            if (applyChangesBinaurally())
            {
                _CurrentDoubleMonauralAdjustment.End();
                _CurrentDoubleMonauralAdjustment = null;
            }
        }
    }

}
