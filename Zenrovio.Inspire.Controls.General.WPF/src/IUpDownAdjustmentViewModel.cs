/*
 * Increment and decrement previewable commands plus an IAdjustmentSequence for begin/end
 * bracketing.
 */
namespace Zenrovio.Inspire.Controls.General.WPF
{
    public interface IUpDownAdjustmentViewModel
    {
        PreviewableCommand IncrementCommand { get; }
        PreviewableCommand DecrementCommand { get; }
        IAdjustmentSequence AdjustmentSequence { get; }
    }
}
