/*
 * The four directions a bubble's pointer can face.
 */
namespace Zenrovio.Shared.Controls.WPF
{
    public enum BubblePointerDirection
    {
        Left,
        Up,
        Right,
        Down
    }
}
