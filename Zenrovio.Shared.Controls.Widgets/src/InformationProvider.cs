/*
 * Declares sizing modes, a selector for which size to query, an interface exposing preferred,
 * minimum and maximum sizes, and a handler delegate for layout-information events.
 */
using System.Drawing;

namespace Zenrovio.Shared.Controls.Widgets
{
    public enum ItemSizeMode
    {
        FixedSize = 0,
        MinimumSize = 1,
        MaximumSize = 2,
        FillContainerFixed = 3,
        FillContainerContents = 4,
        Contents = 5,
    }

    /// <summary>
    /// Its three values match the three Size properties of IControlLayoutInformation one for one.
    /// </summary>
    public enum LayoutInformationType
    {
        PreferredSize = 0,
        MinimumSize = 1,
        MaximumSize = 2,
    }

    public interface IControlLayoutInformation
    {
        Size PreferredSize { get; }
        Size MinimumSize { get; }
        Size MaximumSize { get; }
    }

    public delegate
    void ProvideLayoutInformationEventHandler(object sender, ProvideLayoutInformationEventArgs e);
}
