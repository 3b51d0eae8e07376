/*
 * Pointer position along a bubble edge: start, middle or end.
 */
namespace Zenrovio.Shared.Controls.WPF
{
    public enum BubblePointerLocation
    {
        TopOrLeft,
        Center,
        BottomOrRight
    }
}
