using System.Windows;

namespace Zenrovio.Shared.Controls.WPF
{
    /// <summary>
    /// Empty element that marks in a layout where a PopupWindow is placed (its PlacementTarget).
    /// </summary>
    public class PopupWindowPlacementTarget : FrameworkElement
    {
    }
}
