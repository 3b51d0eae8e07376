/*
 * Whether an adjustment is supported, or unsupported by instrument or by adjustment.
 */
namespace Zenrovio.Inspire.FittingViews.WPF.FittingSummary
{
    public enum AdjustmentSupport
    {
        InstrumentNotSupported,
        AdjustmentNotSupported,
        Supported
    }
}
