using System.Windows.Controls;

namespace Zenrovio.Shared.Controls.WPF
{
    /// <summary>
    /// Button whose look comes wholly from its style/template (a graphic rather than text).
    /// </summary>
    public class GraphicButton : Button
    {
    }
}
