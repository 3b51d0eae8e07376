/*
 * Per-side state of a boolean feature: unsupported, disabled or enabled.
 */
namespace Zenrovio.Inspire.FittingViews.WPF.FittingSummary
{
    public enum BoolPerSideStatus
    {
        NotSupported,
        Disabled,
        Enabled
    }
}
