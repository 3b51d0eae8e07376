using System.Windows.Controls.Primitives;

namespace Zenrovio.Shared.Controls.WPF
{
    /// <summary>
    /// Button whose look comes wholly from its style/template (a graphic rather than text). It toggles
    /// (IsChecked) as the fitting screens' feature buttons use it.
    /// </summary>
    public class GraphicButton : ToggleButton
    {
    }
}
