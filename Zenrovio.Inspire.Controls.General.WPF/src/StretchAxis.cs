/*
 * Stretch direction; Horizontal is zero, so it is the default value.
 */
namespace Zenrovio.Inspire.Controls.General.WPF
{
    public enum StretchAxis
    {
        Horizontal,
        Vertical
    }
}
