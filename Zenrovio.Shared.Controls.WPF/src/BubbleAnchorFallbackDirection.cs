/*
 * Two rotation senses, clockwise or counterclockwise, for picking a fallback anchor.
 */
namespace Zenrovio.Shared.Controls.WPF
{
    public enum BubbleAnchorFallbackDirection
    {
        Clockwise,
        CounterClockwise
    }
}
