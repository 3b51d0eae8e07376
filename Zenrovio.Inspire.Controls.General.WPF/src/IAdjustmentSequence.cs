/*
 * Brackets an adjustment: the object returned by BeginAdjustmentSequence is passed back to
 * EndAdjustmentSequence.
 */
namespace Zenrovio.Inspire.Controls.General.WPF
{
    public enum AdjustmentChange
    {
        Increase,
        Decrease,
        NoChange,
        // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
        Remote
    }

    public interface IAdjustmentSequence
    {
        object BeginAdjustmentSequence();
        /// <summary>
        /// The right-side change comes before the left-side change, so swapping the arguments
        /// silently swaps the sides.
        /// </summary>
        void EndAdjustmentSequence(object transaction, AdjustmentChange rightChange, AdjustmentChange leftChange);
    }
}
