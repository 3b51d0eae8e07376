/*
 * Bubble anchor choices: the centre or one of four sides.
 */
namespace Zenrovio.Shared.Controls.WPF
{
    public enum BubbleAnchorPosition
    {
        Center,
        Right,
        Bottom,
        Left,
        Top
    }
}
